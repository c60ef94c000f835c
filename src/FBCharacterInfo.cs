/// <summary>
/// Serializable holder for a label string with a count and a flag.
/// </summary>
[System.Serializable]
public class FBCharacterInfo
{
	public int Count;
	public bool IsContain;
	public string Value = string.Empty;
	
	public FBCharacterInfo(string val)
	{
		Value = val;
	}
}
