/*
 * Copies a user's database id and three name strings from a server object, reading the "username"
 * key into userName.
 */
using Sfs2X.Entities.Data;

public class SettleScore
{
  public long dbid;
  public string name;
  public string userName;
  public string dname;
  
  public SettleScore(ISFSObject data)
  {
    this.dbid = data.GetLong_Debug("dbid");
    this.name = data.GetUtfString_Debug("name");
    this.userName = data.GetUtfString_Debug("username");
    this.dname = data.GetUtfString_Debug("dname");
  }
}
