/// <summary>
/// Serializable invite details. The full constructor sizes oppsDisplayed to match opps, while the
/// default constructor keeps one empty entry in each array.
/// </summary>
[System.Serializable]
public class InviteData
{
	public string title = string.Empty;
	public string[] opps = new string[] { string.Empty };
	public string[] oppsDisplayed = new string[] { string.Empty };
	
	public int rounds = 0;
	public bool crissCross = false;
	public int gameType = 0;
	public float multiplier = 0.0f;

	public InviteData()
	{
	}

	public InviteData(string _t, string[] _opps, int _rounds, bool _crcr, int _gameType, float _multiplier)
	{
		title = _t;
		opps = _opps;
		oppsDisplayed = new string[_opps.Length];
		rounds = _rounds;
		crissCross = _crcr;
		gameType = _gameType;
		multiplier = _multiplier;
	}
}
