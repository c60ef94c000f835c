/*
 * Reads a game invitation from a server object: who sent it, the room, an optional database id,
 * and the game details nested under data.
 */
using System;
using Sfs2X.Entities.Data;

public class Invite
{
    public string inviter;
    public string roomName;
    public Int64 dbid;
    public string[] opps;
    public int rounds;
    public bool crisscross;
    public int gametype;
    public float multiplier;

    public Invite(ISFSObject obj)
    {
        // The sender name comes from inviter, or else from invitee. With neither key present it
        // stays null.
        if (obj.ContainsKey("inviter"))
            inviter = obj.GetUtfString_Debug("inviter");
        else if (obj.ContainsKey("invitee"))
            inviter = obj.GetUtfString_Debug("invitee");
        roomName = obj.GetUtfString_Debug("game");
        // dbid stays 0 when the key is absent.
        if (obj.ContainsKey("dbid"))
        {
            dbid = obj.GetLong_Debug("dbid");
        }
        var zz = obj.GetSFSObject_Debug("data");
        opps = zz.GetUtfStringArray_Debug("opps");
        rounds = zz.GetInt_Debug("rounds");
        crisscross = zz.GetBool_Debug("crisscross");
        gametype = zz.GetInt_Debug("gametype");
        multiplier = zz.GetFloat_Debug("multiplier");
    }
}
