/// <summary>
/// Holds two string constants for the Play license public key and GCM project id.
/// </summary>
public class AndroidConfigurations
{
	public const string PUBLIC_KEY = "YOUR_PLAY_LICENSE_PUBLIC_KEY";
	public const string GCM_PROJECT_ID = "YOUR_GCM_PROJECT_ID";
}
