/*
 * Reads a user's three name strings and replaces any that are null with a fallback, logging each
 * replacement.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UserProfileShort
{
  public string name;
  public string username;
  public string dname;
  

  public UserProfileShort(ISFSObject obj)
  {
    this.name = obj.GetUtfString_Debug("name");
    this.username = obj.GetUtfString_Debug("username");
    this.dname = obj.GetUtfString_Debug("dname");
    // The username fallback runs first, so a missing dname copies a username that is already
    // non-null, even if it is just empty.
    if (this.username == null)
    {
      this.username = string.Empty;
      UnityEngine.Debug.Log("User username is absent. ");
    }
    if (this.name == null)
    {
      this.name = string.Empty;
      UnityEngine.Debug.Log("User dname is absent. ");
    }
    if (this.dname != null)
      return;
    this.dname = this.username;
    UnityEngine.Debug.Log("User dname is absent. ");
  }
}
