/*
 * Drives the settings panel. It opens the panel when the left-menu option button fires, restores
 * and stores the per-user sound setting, cycles the interface language, and reports each action to
 * analytics. updateSettings builds its key from the current user's name, so it needs a current
 * user.
 */
namespace OFC.View
{
using UnityEngine;
    using UnionAssets.FLE;
using OFC.Controller;

using System;
using Debug = UnityEngine.Debug;

public class SettingsViewer : MonoBehaviour
{
    
		
		
        public static SettingsViewer Instance;		
	
    /*
    * global variables
    */

    #region global variables
    #region serialize property



    [SerializeField]
    private GameObject settingsPanel;

    [SerializeField]
    private CheckBoxSwitch soundEffect;

    [SerializeField]
    private NGUI_BaseButton rateGame;

    #endregion

    public bool Sound;
    #endregion
        #region privae property

        #endregion
    public CallGameRules callGameRules;
    /*
    * unity methods
    */

    #region unity methods
    void Awake () {
				Instance = this;
                // Registered once here; the handler only activates the panel.
                DelegateManager.AddDelegate(LeftMenuButtons.onOptionButtonWasPushed, HandleonOptionButtonWasPushed);
        
    }

    /// <summary>
    /// Language index: 0 English, 1 Chinese, 2 Russian, as used by OnLanguageClick.
    /// </summary>
    public int changeLang = 0;

    void Start () {
        changeLang = LocalizationManager.instance.getIndexLang();
    }
    #endregion

            #region privae methods
    public void updateSettings()
    {
        if (UnityEngine.PlayerPrefs.HasKey(Engine.Wrapper.Wrapper.currentUser.Name + "ofc_setting_sound_mute"))
        {
            // A stored 1 means audible (volume 1), and any other value mutes; with nothing stored,
            // sound defaults to on.
            AudioListener.volume = UnityEngine.PlayerPrefs.GetInt(Engine.Wrapper.Wrapper.currentUser.Name + "ofc_setting_sound_mute") == 1 ? 1 : 0;

			soundEffect.PositiveState	= AudioListener.volume == 1f ? true : false;
		}
        else
        {
            AudioListener.volume = 1f;

			soundEffect.PositiveState = true ;
				
        }
        Sound = soundEffect.PositiveState;
        // Removing before adding keeps a single subscription when updateSettings runs more than
        // once.
        soundEffect.OnChangeEvent -= HandleOnChangeEventSound;
        soundEffect.OnChangeEvent += HandleOnChangeEventSound;
		
		if(rateGame != null)
			rateGame.AddCallback( HandlerOnRateGame);
		
		
		
    }
	
 

    private void HandleonOptionButtonWasPushed()
    {
        Debug.Log("Settings button was pushed.");

        if (!settingsPanel)
        {
            Debug.LogError("Settings Panel not asigned.");
            return;
        }

        settingsPanel.SetActive(true);
    }

	/// <summary>
	/// Removes its own listener, so it fires once per popup; the event data names the pushed button
	/// and becomes the analytics event name.
	/// </summary>
	private void onRatePopUpClose(CEvent e)
	{
		(e.dispatcher as IOSRateUsPopUp).removeEventListener("complete", this.onRatePopUpClose);
		string buttonWasPushed	= e.data.ToString();
		KontagentBinding.customEvent(buttonWasPushed, "0", new String[]{"LEFT_MENU","SETTINGS_MENU","RATE"});
	}

	private void HandlerOnRateGame()
	{
		Debug.Log ("RateGame");
		KontagentBinding.customEvent("CLICK", "0", new String[]{"LEFT_MENU","SETTINGS_MENU","RATE"});
	}
	
    private void HandleOnChangeEventSound()
    {
        Sound = soundEffect.PositiveState;

        // Stores the new state as 1 or 0 under the user's key and sends the same value in the
        // analytics event.
        AudioListener.volume = Sound ? 1f : 0f;
        UnityEngine.PlayerPrefs.SetInt(Engine.Wrapper.Wrapper.currentUser.Name + "ofc_setting_sound_mute", Sound ? 1 : 0);
        UnityEngine.PlayerPrefs.Save();
		KontagentBinding.customEvent("CLICK", Sound ? "1" : "0", new String[]{"LEFT_MENU","SETTINGS_MENU","SOUND_EFFECTS"});
    }
    
    private void OnHelpArrowClick()
    {
        UnityEngine.Debug.LogWarning("OnHelpArrowClick");
		
		callGameRules.callGameRules();

        KontagentBinding.customEvent("CLICK", string.Empty, new String[]{"LEFT_MENU","SETTINGS_MENU","HELP"});
    }

    private void OnRateGameArrowClick()
    {
        Debug.LogWarning("OnRateGameArrowClick");
		
		KontagentBinding.customEvent("CLICK", string.Empty, new String[]{"LEFT_MENU","SETTINGS_MENU","RATE"});
    }
	
    private void OnLanguageClick()
    {
        Debug.LogWarning("OnLanguageClick");
	// Cycles 0, 1, 2, then back to 0. The index advances and the click is reported even when
	// localization changes are not allowed; in that case nothing is loaded.
	changeLang++;
	if(changeLang > 2)
	{
		changeLang = 0;
	}
     											  
	
	if(Localization.instance.actionChangeLocalization)
	{
		switch(changeLang)
		{
			case 0:
				changeLanguage(0,"English");
				break;
			case 1:
				changeLanguage(1,"Chinese");
				break;
			case 2:
				changeLanguage(2,"Russian");
				break;
		}
	}
	KontagentBinding.customEvent("CLICK", string.Empty, new String[]{"LEFT_MENU","SETTINGS_MENU","LANGUAGES"});
    }
	
	/// <summary>
	/// Loads the named language, stores the index, and refreshes localized text.
	/// </summary>
	private void changeLanguage(int wrappinLine, string language)
    {
		Localization.instance.Load(language);
		LocalizationManager.instance.setIndexLang(wrappinLine);
        LocalizationManager.instance.updateLocalization(true) ;
    }
	
	private void OnCloseButtonClick()
	{
        KontagentBinding.customEvent("CLOSE", string.Empty, new String[] { "LEFT_MENU", "MAIN", "SETTINGS" });
		settingsPanel.SetActive(false);        
    }
        
    /// <summary>
    /// Same as the close button: reports CLOSE and hides the panel.
    /// </summary>
    public void OnOkButtonClick()
    {
        OnCloseButtonClick();
    }

    #endregion 	
	
}
}
