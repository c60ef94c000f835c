/*
 * Turns a SmartFox array of chat rows into ChatMessageClass objects, reading each row's fields by
 * fixed position. The positions are: 0 sender, 1 date as a long, 2 text, 3 new flag, 4 SenderD, 5
 * is-me flag, 6 message ID. The long is kept as DateLong and also converted by
 * HelpFunc.GetGameDateTime into Date. The output keeps the input order, and an empty array yields
 * an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChatMessageClass
{
    public string MgsID = string.Empty;
    public string Sender;
    public string SenderD;
    public System.DateTime Date;
    public long DateLong;
    public string Msg;
    public bool IsNew;
    public bool IsMe;

    public static List<ChatMessageClass> ParseToList(Sfs2X.Entities.Data.ISFSArray iSFSArray)
    {
        List<ChatMessageClass> rsList = new List<ChatMessageClass>();
        for (int i = 0; i < iSFSArray.Count; i++)
        {
            var tmpIsfaArray = iSFSArray.GetSFSArray(i);
            string _Sender = tmpIsfaArray.GetUtfString(0);
            long _Date = tmpIsfaArray.GetLong(1);
            System.DateTime _DateD = HelpFunc.GetGameDateTime(_Date);
            string _Msg = tmpIsfaArray.GetUtfString(2);
            string _SenderD = tmpIsfaArray.GetUtfString(4);
            bool _IsMe = tmpIsfaArray.GetBool(5);
            bool _IsNew = tmpIsfaArray.GetBool(3);
            string _MgsID = tmpIsfaArray.GetUtfString(6);

            rsList.Add(new ChatMessageClass()
            {
                Sender = _Sender,
                SenderD = _SenderD,
                Date = _DateD,
                Msg = _Msg,
                IsNew = _IsNew,
                IsMe = _IsMe,
                DateLong = _Date,
                MgsID = _MgsID
            });
        }

        return rsList;
    }
}
