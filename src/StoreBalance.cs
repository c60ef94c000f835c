/*
 * Reads the diamond balance from a server object as a long.
 */
using Sfs2X.Entities.Data;

public class StoreBalance
{
  public long diamonds;
  
  public StoreBalance(ISFSObject data)
  {
    this.diamonds = data.GetLong_Debug("diamonds");
  }
}
