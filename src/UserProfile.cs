/*
 * Copies a user's profile from a server object by key: the name strings, email and county, sex as
 * an int and dayofbirth as a long. No fallback is applied to absent values here.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UserProfile
{
  public string name;
  public string username;
  public string dname;
  public string email;
  public string county;
  public int sex;
  public long dayofbirth;
  
  public UserProfile(ISFSObject obj)
  {
    this.name = obj.GetUtfString_Debug("name");
    this.username = obj.GetUtfString_Debug("username");
    this.dname = obj.GetUtfString_Debug("dname");
    this.email = obj.GetUtfString_Debug("email");
    this.county = obj.GetUtfString_Debug("county");
    this.sex = obj.GetInt_Debug("sex");
    this.dayofbirth = obj.GetLong_Debug("dayofbirth");
  }
}
