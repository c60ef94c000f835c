/*
 * Copies a buddy's name strings, the last value and the scores from a server object; score is read
 * as a long and scorex separately as a float.
 */
using Sfs2X.Entities.Data;

public class UserBuddyInfo
{
  public string name;
  public string username;
  public string dname;
  public long last;
  public long score;
  public float scorex;
  
  public UserBuddyInfo(ISFSObject data)
  {
    this.name = data.GetUtfString_Debug("name");
    this.username = data.GetUtfString_Debug("username");
    this.dname = data.GetUtfString_Debug("dname");
    this.last = data.GetLong_Debug("last");
    this.score = data.GetLong_Debug("score");
    this.scorex = data.GetFloat_Debug("scorex");
  }
}
