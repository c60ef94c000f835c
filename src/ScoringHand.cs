/*
 * Holds one player's round score as sent by the server: the line result and royalties for the
 * bottom, middle and top rows, natural, scoop and surrender points, the round total and a misset
 * flag. The constructor copies each field from the object by its key name.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class ScoringHand
{
  public int BOTTOM_LINE;
  public int BOTTOM_ROYALTIES;
  public int MIDDLE_LINE;
  public int MIDDLE_ROYALTIES;
  public int NATURAL_POINTS;
  public int SCOOP_POINTS;
  public int SURRENDER_POINTS;
  public int TOP_LINE;
  public int TOP_ROYALTIES;
  public int ROUND_TOTAL;
  public bool IS_MISSET;
  
  public ScoringHand(ISFSObject obj)
  {
    this.BOTTOM_LINE = obj.GetInt_Debug("BOTTOM_LINE");
    this.BOTTOM_ROYALTIES = obj.GetInt_Debug("BOTTOM_ROYALTIES");
    this.MIDDLE_LINE = obj.GetInt_Debug("MIDDLE_LINE");
    this.MIDDLE_ROYALTIES = obj.GetInt_Debug("MIDDLE_ROYALTIES");
    this.NATURAL_POINTS = obj.GetInt_Debug("NATURAL_POINTS");
    this.SCOOP_POINTS = obj.GetInt_Debug("SCOOP_POINTS");
    this.SURRENDER_POINTS = obj.GetInt_Debug("SURRENDER_POINTS");
    this.TOP_LINE = obj.GetInt_Debug("TOP_LINE");
    this.TOP_ROYALTIES = obj.GetInt_Debug("TOP_ROYALTIES");
    this.ROUND_TOTAL = obj.GetInt_Debug("ROUND_TOTAL");
    this.IS_MISSET = obj.GetBool_Debug("IS_MISSET");
  }
}
