/*
 * Drives the login screen: user-name and password login, auto-login from saved PlayerPrefs,
 * Facebook login, switching to the sign-up and forgot-password panels, and a no-connection popup
 * that offers to reconnect. Awake sets the static Instance and the error-message logic, and Start
 * registers callbacks so that the password and sign-up panels hand control back to this screen.
 * Login stores the credentials, and Relogin sends them to the server, with OnLogged handling the
 * reply by either dispatching error handlers or finishing the preload and counting logins. Update
 * eases the camera upward while the on-screen keyboard is open, targeting a different height for
 * each field.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Engine.Wrapper;
using System.Linq;
using Facebook.MiniJSON;
using Engine.LSystem;
using Protocols.Formatter.ProtocolModel.ResponseSFS;
using OFC.View;
using OFC.Logic;

public class LoginScreen : BaseObject
{
    [SerializeField]
    private ErrorLabels errorLabels;

    [SerializeField]
    private ErrorEffects errorEffects;

    /// <summary>
    /// Set in Awake, so TryAutoLogin and anything else using Instance must run after this object
    /// has awoken.
    /// </summary>
    public static LoginScreen Instance;

    public UIInput userLogin;
    public UIInput userPass;

    public UIToggle UserShowPass;

    public bool forceDisconnect;

    public RegistrationAccount signup;

    public ForgotPassword password;

    /// <summary>
    /// Login overwrites m_userName and m_userPass, and Relogin sends them along with m_zone.
    /// </summary>
    public string m_zone = "OFC";
    public string m_userName = "admin";
    public string m_userPass = string.Empty;

    public string signupUserName = "someuser";
    public string signupUserPass = "pass";
    public string signupUserMail = "someuser@mail.example";

    public float TimeToShowWindow = 0.1f;

    public float TimeToShowDelayWindow = 0f;

    public float desiredYCurrent = 0.0f;
    public float desiredY = 0.0f;
    public float desiredScreenHeight = 640.0f;
    /// <summary>
    /// Upward offsets used while the login field (loginY) or the password field (passY) has
    /// keyboard focus.
    /// </summary>
    public float loginY = 150f;
    public float passY = 250f;
    public Transform cameraToMove;

    CTimer tKeyboardClose;
    public bool simulateKeyboard = false;

    /// <summary>
    /// Facebook
    /// </summary>

    public bool LoginFBPress;
    public bool bIsPermissionAsking;

    public void EnterOnLogin()
    {
        // Gives the password field focus so the user can continue typing there, except on Android
        // where focus is left alone.
        if (Application.platform != RuntimePlatform.Android)
            userPass.isSelected = true;
    }

    private void Awake()
    {
        Instance = this;
        userPass.value = string.Empty;
        
        this.errorLabels.MessageLogic = new ErrorLoginMessagesLogic(this.errorLabels);
    }

    /// <summary>
    /// requests login from player prefs for auto login
    /// </summary>
    public void TryAutoLogin()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so without saved flags nothing happens;
        // a saved password login goes through the safe login path because isSafe is true.
        if (PlayerPrefs.GetInt("isLogged") == 1)
        {
            if (PlayerPrefs.GetInt("loggedWithFB") == 1)
            {
                Instance.FB_Login();
            }
            else
            {
                Instance.Login(PlayerPrefs.GetString("userName"), PlayerPrefs.GetString("userPass"), true);
            }
        }
    }

    public void Hide()
    {
        WindowMaster.Instance.Screens.SCLogin = false;
        // Resets the camera so a keyboard shift does not carry over to the next time the screen is
        // shown.
        cameraToMove.localPosition = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    public void Show(System.Action call = null)
    {
        this.gameObject.SetActive(true);
        if (call != null)
            call();

        WindowMaster.Instance.Screens.SCLogin = true;
    }

    void Start()
    {
        // Each finished preload schedules the premium-pack proposal through FetchTipOfTheDay.
        Preloader.instance.OnPreloadFinish += FetchTipOfTheDay;

        password.AddSendRequestDONE(() =>
        {
            Show();
        });

        password.AddCancelClickCallBack(() =>
        {
            Show();
        });

        // The registration result list is read as user name at index 0 and password at index 1,
        // then submitted as a normal login.
        signup.AddCallBackRegistDONE((List<string> l) =>
        {
            signup.TimeToShowDelayWindow = 0f;
            userLogin.value = l[0];
            userPass.value = l[1];
            OnClickLogin();
        });

        signup.AddCallBackRegistFAIL(() =>
        {
            signup.TimeToShowDelayWindow = 0f;
            Show();
        });

        tKeyboardClose = new CTimer(() =>
        {
            desiredY = 0;
        });
    }

    /// <summary>
    /// On Show/Hide Password click
    /// </summary>
    void OnShowPassword()
    {
        // Switching between Standard and Password shows or masks the typed password.
        if (UserShowPass.value)
        {
            userPass.inputType = UIInput.InputType.Standard;
        }
        else
        {
            userPass.inputType = UIInput.InputType.Password;
        }

        // The field is selected and then deselected at once, which runs its selection change with
        // the new input type applied.
        userPass.isSelected = true;

        userPass.isSelected = false;
    }

    public void FBLoginFromUI()
    {
        // FB_Login returns early while LoginFBPress is true, so the flag is set only after the
        // call, which then blocks repeat presses until a login callback clears it.
        FB_Login();
        LoginFBPress = true;
    }

    public void LogoutFromFacebook()
    {
        FB.Logout();
        // Asks the object named BuddiesSetup to run RepositionBuddiesPanel by message, so the call
        // depends on that object's name.
        GameObject.Find("BuddiesSetup").SendMessage("RepositionBuddiesPanel");

        NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_FB_LOGOUT"), getString("POP_UP_TEXT_FB_LOGOUT"), getString("POP_UP_BUTTON_OK"));
    }

    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    public void OnClickLogin()
    {
        Login(userLogin.value, userPass.value, false);
    }

    public void Login(string argLogin, string argPass, bool isSafe)
    {
        // A blank or whitespace-only login name is ignored without any message.
        if (argLogin.Trim() == string.Empty)
            return;

        m_userName = argLogin;
        m_userPass = argPass;

        UIInput.HideKeyboard();
        // In an offline run the connection check is skipped and Relogin goes straight to OnLogged.
        if (PreloaderScreen.instance.offlineRun)
        {
            Debug.LogError("Login PreloaderScreen.instance.offlineRun");
            Relogin(isSafe);
            return;
        }

        if (NetworkEngine.Instance.SFServer.IsConnected)
        {
            Relogin(isSafe);
            KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "FACEBOOK_LOGIN");
        }
        else
        {
            this.ForceNoConnectPopup();
        }
    }

    public void ForceNoConnectPopup()
    {
        // Does nothing while connected or while a connection attempt is in progress, so the popup
        // only appears when there is truly no link.
        if (NetworkEngine.Instance.SFServer.IsConnected || NetworkEngine.Instance.SFServer.IsConnecting)
            return;

        NGUI_CreatePopup.instance.ForceShowNextPopup();
        NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_NO_CONNECT"), getString("POP_UP_TEXT_NO_CONNECT"), new string[] { getString("POP_UP_BUTTON_CONNECT") }, new float[] { 5f }, new System.Action[] { () =>
        {
            WrapperManager.Instance.Reconnect(delegate (ErrorWrapper error)
            {
                if (NetworkEngine.Instance.SFServer.IsConnected)
                {
                    // After a successful reconnect only a saved login is retried; a user with
                    // nothing saved stays on the login screen.
                    TryAutoLogin();
                }
                else
                {
                    // If the reconnect fails, a second popup offers to connect again, which
                    // reopens this popup only if still disconnected, or to change game mode; the
                    // login screen is hidden as well.
                    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_NO_CONNECT"), getString("POP_UP_TEXT_NO_CONNECT"), new string[] { getString("POP_UP_BUTTON_CONNECT"), getString("POP_UP_BUTTON_SELECT_GMODE") }, new float[1], new System.Action[] { () =>
                    {
                        if (!NetworkEngine.Instance.SFServer.IsConnected)
                            ForceNoConnectPopup();
                    }, () =>
                    {
                        GameViewManager.Instance.GamesModeChange(true);
                    } });
                    
                    this.Hide();
                }

            }, Wrapper.Instance.LOGGED);
        } });
    }

    public void Relogin(bool isSafe)
    {
        Debug.Log("ReLogin: isSafe - " + isSafe + " - " + m_userName);
        // If neither connected nor in an offline run, nothing is sent and OnLogged is never
        // called.
        if (NetworkEngine.Instance.SFServer.IsConnected)
        {
            if (isSafe)
                WrapperManager.Instance.LoginSafe(m_userName, m_userPass, m_zone, OnLogged);
            else
                WrapperManager.Instance.Login(m_userName, m_userPass, m_zone, OnLogged);
        }
        else if (PreloaderScreen.instance.offlineRun)
        {
            this.OnLogged(new ErrorWrapper());
        }
    }

    /// <summary>
    /// Stays true while a logout request is waiting, so repeated calls are ignored until the logout
    /// callback clears it.
    /// </summary>
    bool _logoutCall;

    public void LogoutAndShowLoginScreen(System.Action onLogoun_local)
    {
        if (_logoutCall)
            return;

        _logoutCall = true;
        WrapperManager.Instance.Logout((error) =>
        {
            _logoutCall = false;
            if (onLogoun_local != null)
                onLogoun_local();
            // The caller's callback runs first, and then every open side menu is closed.
            ActAfterLogout();
        });
    }

    protected void ActAfterLogout()
    {
        var openScs = FindObjectsOfType(typeof(OpenSideMenu)) as OpenSideMenu[];
        // The lambda always returns true, so All visits every menu and is used only to run the
        // toggle on each one.
        openScs.All((a) =>
        {
            if (a.menuOpened)
                a.ToggleMenu();
            return true;
        });
    }

    /// <summary>
    /// transfer to sign up panel 
    /// </summary>
    public void SignUp()
    {
        TimeToShowDelayWindow = 0f;
        // The sign-up panel gets this screen's TimeToShowWindow as its show delay; the
        // registration callbacks in Start set that delay back to 0.
        signup.TimeToShowDelayWindow = TimeToShowWindow;
        Hide();
        signup.SetChanges();
        signup.Show();

        KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "SIGN_UP");
    }

    /// <summary>
    /// transfer to Password panel 
    /// </summary>
    public void ForgotPass()
    {
        TimeToShowDelayWindow = 0f;
        Hide();
        // SetChanges writes the default texts into the password panel before it is shown, so
        // earlier input is replaced by the placeholder.
        password.SetChanges();
        password.Show();
        KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "FORGOTTEN_PASSWORD");
    }

    /// <summary>
    /// on LOGGED call back
    /// </summary>
    private void OnLogged(ErrorWrapper error)
    {
        // An offline run finishes the preload whatever the error says.
        if (PreloaderScreen.instance.offlineRun)
        {
            Preloader.instance.FinishPreload();
            return;
        }

        if (!error.IsSuccess)
        {
            // Failure handling registers one handler for each of four codes and then calls
            // ProcessErrorHandling, which dispatches to them, so the handlers must be registered
            // before that call.
            System.Action log = () => Debug.LogWarning(error.ErrorMessage);

            error.AddErrorHandler(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED, _error =>
            {
                log();

                if (errorLabels)
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.USER_ALREDY_LOGGED);
                    this.PlayErrorEffects();
                }
            });

            error.AddErrorHandler(ErrorWrapper.ErrCode.WRONG_PASSWORD, _error =>
            {
                log();
                if (errorLabels)
                {
                    // An empty stored password is reported as PASSWORD_IS_EMPTY rather than as a
                    // wrong password.
                    if (string.IsNullOrEmpty(m_userPass))
                    {
                        if (errorLabels)
                            errorLabels.SetError(ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY);
                        KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY.ToString(), string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "ERROR");
                    }
                    else
                    {
                        if (errorLabels)
                            errorLabels.SetError(error.ERROR_CODE);                   
                        KontagentBinding.customEvent(string.Empty + error.ERROR_CODE.ToString(), string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "ERROR");
                    }
                }

                this.PlayErrorEffects();
            });

            error.AddErrorHandler(ErrorWrapper.ErrCode.DUPLICATE_USER_NAME, _error =>
            {
                log();
                
                if (errorLabels)
                {
                    errorLabels.SetError(error.ERROR_CODE);
                    KontagentBinding.customEvent(string.Empty + error.ERROR_CODE.ToString(), string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "ERROR");
                }

                this.PlayErrorEffects();
            });

            error.AddErrorHandler(ErrorWrapper.ErrCode.USER_NAME_NOT_RECOGNIZED, _error =>
            {
                log();
                // An empty stored user name is reported as USER_NAME_IS_EMPTY rather than as an
                // unknown name.
                if (string.IsNullOrEmpty(m_userName))
                {
                    if (errorLabels)
                        errorLabels.SetError(ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY.ToString(), string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "ERROR");
                }
                else
                {
                    if (errorLabels)
                        errorLabels.SetError(error.ERROR_CODE);
                    KontagentBinding.customEvent(string.Empty + error.ERROR_CODE.ToString(), string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "ERROR");
                }

                this.PlayErrorEffects();
            });

            error.ProcessErrorHandling();
        }
        else
        {
            KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "SERVER_LOGIN");
            Preloader.instance.FinishPreload();

            // Counts successful logins per user name and also stores the latest count; for
            // example, user "bob" with a stored 1 gets 2 under "logincountbob" and under
            // "loginCount#last".
            string loginCounterKey = "logincount" + m_userName;
            int loginCount = PlayerPrefs.GetInt(loginCounterKey) + 1;
            PlayerPrefs.SetInt(loginCounterKey, loginCount);
            PlayerPrefs.SetInt("loginCount#last", loginCount);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Plays sound and shake effects.
    /// </summary>
    private void PlayErrorEffects()
    {
        // A missing errorEffects is logged, so error labels still appear but without shake or
        // sound.
        if (errorEffects == null)
        {
            Debug.LogError("Error Effects not set.");
            return;
        }
        
        errorEffects.PlayShakeAndSoundEffect();
    }

    void FetchTipOfTheDay()
    {
        if (NetworkEngine.Instance.SFServer == null || NetworkEngine.Instance == null || NetworkEngine.Instance.SFServer == null
                || NetworkEngine.Instance.SFServer.MySelf == null || NetworkEngine.Instance.SFServer.MySelf.Name == null)
            return;

        // Records who is logged in when the preload finishes; ProposeNoAd runs 10 seconds later by
        // method name through Invoke.
        userNameProposedWithNoAD = NetworkEngine.Instance.SFServer.MySelf.Name;
        Invoke("ProposeNoAd", 10f);
    }

    string userNameProposedWithNoAD = string.Empty;

    protected void ProposeNoAd()
    {
        if (NetworkEngine.Instance == null || NetworkEngine.Instance.SFServer == null || NetworkEngine.Instance.SFServer.MySelf == null || NetworkEngine.Instance.SFServer.MySelf.Name == null)
            return;

        // The proposal is shown only if the same user is still logged in after the delay, so a
        // logout or account switch in between skips it.
        if (userNameProposedWithNoAD == NetworkEngine.Instance.SFServer.MySelf.Name)
            ShowAD.ProposeFeature_INAPP_UPGRADE_PREMIUMPACK();
    }

    private void OnSignUpFromLogin(ErrorWrapper error)
    {
        // On success, logs in with whatever is currently in the login and password fields.
        if (!error.IsSuccess)
        {
            Debug.LogWarning(error.ErrorMessage);
            return;
        }

        Debug.LogWarning(error.ErrorMessage);
        this.OnClickLogin();
    }

    private void OnSignUp(ErrorWrapper error)
    {
        Debug.Log("OnSignUp called [" + error.IsSuccess + "]");
        if (!error.IsSuccess)
        {
            Debug.LogWarning(error.ErrorMessage);
            return;
        }
    }

    void Update()
    {
        tKeyboardClose.Update(Time.deltaTime);
        // A one-shot flag: setting forceDisconnect disconnects from the server once and then
        // clears itself.
        if (forceDisconnect)
        {
            forceDisconnect = false;
            if (NetworkEngine.Instance.SFServer != null)
                NetworkEngine.Instance.SFServer.Disconnect();
        }

        if ((UIInput.mKeyboard != null && UIInput.mKeyboard.active) || simulateKeyboard)
        {
            if (tKeyboardClose.enabled)
                tKeyboardClose.Stop();

            // Password focus is checked last, so passY wins if both checks were ever true; either
            // way, the camera follows the field being edited.
            if (UIInput.selection == userLogin)
            {
                desiredY = loginY;
            }

            if (UIInput.selection == userPass)
            {
                desiredY = passY;
            }


            // Starting at 0.01 lets the easing block run, because it only runs while the offset is
            // above zero.
            if (!(desiredYCurrent > 0f))
                desiredYCurrent = 0.01f;
        }
        else
        {
            if (!tKeyboardClose.enabled)
                tKeyboardClose.Start(0.4f);
        }

        if (desiredYCurrent > 0f)
        {
            // Eases about 8 × deltaTime of the remaining gap each frame; at 60 fps heading for
            // passY 250 from 0.01, the first frame reaches about 33. Once it is back near zero,
            // both values snap to 0 and movement stops.
            desiredYCurrent = Mathf.Lerp(desiredYCurrent, desiredY, Time.deltaTime * 8.0f);
            if (desiredYCurrent.Approximately(0f))
            {
                desiredYCurrent = 0f;
                desiredY = 0f;
            }

            Vector3 newCamPos;
            if (cameraToMove != null)
            {
                newCamPos = cameraToMove.localPosition;
                newCamPos.y = -desiredYCurrent;
                cameraToMove.localPosition = newCamPos;
            }
            else
            {
                newCamPos = trans.localPosition;
                newCamPos.y = desiredYCurrent;
                trans.localPosition = newCamPos;
            }
        }
    }

    /// <summary>
    /// facebook login section
    /// </summary>
    public void FB_Login()
    {
        // While an earlier Facebook request is pending, the call is ignored.
        if (LoginFBPress)
            return;

        // With an existing Facebook session, it goes straight to server login; otherwise the
        // screen is shown, a callback is registered with ManagerConnection, and the Facebook login
        // is requested with the email and publish permissions.
        if (FB.IsLoggedIn)
        {
            this.LoginWithFacebook();
        }
        else
        {
            this.Show();
            ManagerConnection.FBLogin(this.CallBackAfterLoginFB);
            FB.Login("email,publish_actions", this.FacebookLoginCallback);
        }
    }

    void CallBackAfterLoginFB()
    {
        if (FB.IsLoggedIn)
        {
            this.LoginWithFacebook();
            KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "FACEBOOK_LOGIN");
        }
        else
        {
            signup.Hide();
        }
    }

    void FacebookLoginCallback(FBResult result)
    {
        // Clears the pending flag only when the Facebook result carries text.
        if (result != null && result.Text != null)
        {
            LoginFBPress = false;
        }
    }

    /// <summary>
    /// Login with Facebook
    /// </summary>
    public void LoginWithFacebook()
    {
        // Passes the literal "OFC", the same as m_zone's default, and clears the pending flag on
        // every reply.
        Wrapper.Instance.LoginWithFB("OFC", (error) =>
        {
            LoginFBPress = false;
            if (error.IsSuccess)
            {
                KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "FACEBOOK_LOGIN");
                this.CloseLogScreenAndShowGame(error);
            }
            else
            {
                // A failure with an empty message still goes to CloseLogScreenAndShowGame, which
                // shows the failure popup; a failure that has a message shows nothing here.
                if (string.IsNullOrEmpty(error.ErrorMessage))
                {
                    this.CloseLogScreenAndShowGame(error);
                }
            }
        });
    }

    private void CloseLogScreenAndShowGame(ErrorWrapper error)
    {
        if (error.IsSuccess)
        {
            Preloader.instance.FinishPreload();
            this.Hide();
            KontagentBinding.customEvent("CLICK", string.Empty, "LOGIN_FLOW", "LOGIN_SCREEN", "FACEBOOK_LOGIN");
        }
        else
        {
            string facebookLoginMessageValue = getString("POP_UP_ERROR_TEXT_SORY");
            // Every failure shows the generic sorry text, except USER_ALREDY_LOGGED, which starts
            // another Facebook login and swaps in the already-logged text.
            switch (error.ERROR_CODE)
            {
                case ErrorWrapper.ErrCode.USER_ALREDY_LOGGED:
                    FB_Login();

                    facebookLoginMessageValue = getString("POP_UP_ERROR_TEXT_YOU_LOGGED");
                    break;
            }
            // The title is looked up with a plain phrase as the localization key, and the OK
            // button shows the login screen again.
            NGUI_CreatePopup.instance.CreatePopup(getString("Facebook login failed"),
                   facebookLoginMessageValue,
                   new string[] { getString("POP_UP_BUTTON_OK") }, new float[0], new System.Action[] { () =>
                   {
                       this.Show();
                   } });
        }
    }
}
