/*
 * Keeps an ordered list of player name and id pairs for a table. It is built from a server array,
 * from a GameState sorted by player id, or empty. It can be turned back into a list of names or
 * into a SmartFox array.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

public class PosPlayerTable
{
    public class PosPlayerTableNode
    {
        public string m_playerName;
        public int m_playerID;

        public PosPlayerTableNode(string playerName, int playerID)
        {
            m_playerName = playerName;
            m_playerID = playerID;
        }

        public PosPlayerTableNode()
        { }
    }

    public List<PosPlayerTableNode> playerTable = new List<PosPlayerTableNode>();

    public PosPlayerTable()
    { }

    public PosPlayerTable(ISFSArray array)
    {
        for (int i = 0; i < array.Size(); i++)
        {
            var m_node = new PosPlayerTableNode(array.GetSFSObject(i).GetUtfString_Debug("playerName"),
                                                array.GetSFSObject(i).GetInt_Debug("playerId"));
            playerTable.Add(m_node);
        }
    }

    public PosPlayerTable(GameState gs)
    {
        // Sorted ascending by playerId. OrderBy is stable, so records with equal ids keep their
        // original order.
        var lst = gs.lstPlayerRecord.OrderBy(p => p.playerId).ToList();
        for (int i = 0; i < lst.Count; i++)
        {
            var m_node = new PosPlayerTableNode(lst[i].playerName, lst[i].playerId);
            playerTable.Add(m_node);
        }
    }

    public List<string> ToList()
    {
        var l = new List<string>();
        for (int i = 0; i < playerTable.Count; i++)
        {
            l.Add(playerTable[i].m_playerName);
        }
        return l;
    }

    /// <summary>
    /// Writes the same playerName and playerId keys that the array constructor reads, so the result
    /// can be parsed back into an equal table.
    /// </summary>
    public SFSArray GetSFSArray()
    {
        SFSArray a = new SFSArray();
        foreach (var i in playerTable)
        {
            SFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("playerName", i.m_playerName);
            sfsObject.PutInt("playerId", i.m_playerID);
            a.AddSFSObject(sfsObject);
        }
        return a;
    }

}
