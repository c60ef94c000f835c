/*
 * Turns a server array of user records into a list of NameMail entries, keeping array order. Each
 * record supplies a username, a name and an email.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class LstNameMail
{
    public class NameMail
    {
        public string username;
        public string name;
        public string mail;

        public NameMail(ISFSObject obj)
        {
            username = obj.GetUtfString_Debug("username");
            name = obj.GetUtfString_Debug("name");
            // Stored in mail but read from the email key.
            mail = obj.GetUtfString_Debug("email");
        }
    }

    public List<NameMail> listNameMail = new List<NameMail>();
    public LstNameMail(ISFSArray arr)
    {
        for (int i = 0; i < arr.Count; i++)
        {
            listNameMail.Add(new NameMail(arr.GetSFSObject(i)));
        }
    }


}
