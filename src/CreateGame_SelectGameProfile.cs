/*
 * Turns the create-game form into a GameSettings profile. CreateGameWithSettings parses the mode,
 * table count, rounds and multiplier from the label texts of CreateGame's setting rows. It saves
 * each value under the user's name in PlayerPrefs, the keys CreateGame.Refresh reads back. The
 * finished profile goes into Logic.Instance.GameCreate._gs for game creation. CreateGame calls
 * this method before creating a game and on cancel, reaching it through the static instance set in
 * Awake.
 */
using TouchScript.Gestures;
using UnityEngine;

public class CreateGame_SelectGameProfile : BaseObject
{
	public static CreateGame_SelectGameProfile instance;

    public GameObject itemPrefab;

    private System.Collections.Generic.List<CreateGameItem_non_ngui> items;

    public NGUI_BaseButton btnCreateGame;
	public NGUI_BaseButton btnCancel;

	public int listItemWidth = 680;

	private GameSettings currentSettings = null;

	/// <summary>
	/// Sets the static instance, makes Cancel move the camera to position 0, starts from profile 0
	/// and makes the create button save the form.
	/// </summary>
	private void Awake()
	{	   
		instance = this;
        if (btnCancel != null)
		{
            btnCancel.AddCallback(() =>
            {
                CreateGame_CameraControl.instance.MoveTo(0);
            });
        }
        if (currentSettings == null)
        {
            currentSettings = Logic.Instance.GamePlayerSettings.gameProfiles[0];
        }
        if (btnCreateGame != null)
        {
            btnCreateGame.AddCallback(() =>
            {
                CreateGameWithSettings();
            });
        }
	}

	public void CheckToPlayerCount(int check_against)
	{
	}

	private void DeselectAll()
	{
	}

	private void Start()
	{	
	}

    public void CreateGameWithSettings()
    {	
		Debug.Log ("CreateGameWithSettings.start");

		// The mode index comes from the mode row's left label and selects the entry in
		// gameProfiles; Convert.ToInt32 throws FormatException on non-numeric text.
		int mod = System.Convert.ToInt32 (CreateGame.Instance.setting4_gameMode_c.leftSmallLabel.text);
		PlayerPrefs.SetInt (Engine.Wrapper.Wrapper.currentUser.Name + "NumMode", mod);
		PlayerPrefs.Save ();

		currentSettings = Logic.Instance.GamePlayerSettings.gameProfiles [mod];

		// The table count also sets CreateGameCount, which CreateClick compares with the free game
		// slots.
		Logic.CreateGame.CreateGameCount = System.Convert.ToInt32 (CreateGame.Instance.setting1_numberOfTables_c.rightLabel.text);
		PlayerPrefs.SetInt (Engine.Wrapper.Wrapper.currentUser.Name + "NumTable", Logic.CreateGame.CreateGameCount);
		PlayerPrefs.Save ();

		if (CreateGame.Instance.setting2_numberOfRound_c)
			currentSettings.ROUNDS = System.Convert.ToInt32 (CreateGame.Instance.setting2_numberOfRound_c.rightLabel.text);
		else
			currentSettings.ROUNDS = System.Convert.ToInt32 (CreateGame.Instance.setting2_numberOfRound_c.input.defaultText);

		PlayerPrefs.SetInt (Engine.Wrapper.Wrapper.currentUser.Name + "NumRound", currentSettings.ROUNDS);
		PlayerPrefs.Save ();

		if (CreateGame.Instance.setting1_numberOfTables_c)
			currentSettings.GAMES = System.Convert.ToInt32 (CreateGame.Instance.setting1_numberOfTables_c.rightLabel.text);
		else
			currentSettings.GAMES = System.Convert.ToInt32 (CreateGame.Instance.setting1_numberOfTables_c.input.defaultText);

		if (CreateGame.Instance.setting3_scoringMultiplier_c.showRightLabel) 
		{
			// The multiplier suffix "x" is removed before parsing, so "1.5x" becomes 1.5; when the
			// right label is hidden, the multiplier is 1.
			currentSettings.SCORE_MULTIPLIER = System.Convert.ToSingle (CreateGame.Instance.setting3_scoringMultiplier_c.rightLabel.text.Replace ("x", string.Empty));
		}
		else
			currentSettings.SCORE_MULTIPLIER = 1.0f;

		PlayerPrefs.SetFloat (Engine.Wrapper.Wrapper.currentUser.Name + "ScorMult", currentSettings.SCORE_MULTIPLIER);
		PlayerPrefs.Save ();

		// The mode name is saved from the right label; Refresh restores it to gm_value, and
		// ActivateMultiplayer passes that value to ModeChage.
		PlayerPrefs.SetString (Engine.Wrapper.Wrapper.currentUser.Name + "NameMode", CreateGame.Instance.setting4_gameMode_c.rightLabel.text);
		PlayerPrefs.Save ();

        Logic.Instance.GameCreate._gs = currentSettings;
    }
}
