/*
 * Holds a store entry's title, price and flag, read from a server object.
 */
using Sfs2X.Entities.Data;

public class StoreItem
{
  public string title;
  public int price;
  public int flag;
  
  public StoreItem(ISFSObject data)
  {
    this.title = data.GetUtfString_Debug("title");
    this.price = data.GetInt_Debug("price");
    this.flag = data.GetInt_Debug("flag");
  }
  
  /// <summary>
  /// Exact match only: flag 2 passes CheckFLag(2) but fails CheckFLag(3).
  /// </summary>
  public bool CheckFLag(int i)
  {
    return this.flag == i;
  }
}
