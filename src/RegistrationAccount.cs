using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using OFC.View;
using OFC.Logic;
using Engine.Wrapper;

[ExecuteInEditMode]
public class RegistrationAccount : BaseObject
{
    [SerializeField] ErrorEffects errorEffects;
    [SerializeField] ErrorLabels errorLabels;

    public FieldInput Input1, Input2, Input3, Input4, Input5;
    public NGUI_BaseButton Create, Cancel, FaceBook;
    public string textCreate;
    public string textCancel;
    public string textFaceBook;
    public string defName;
    public string defUsername;
    public string defEmail;
    public string defPassword;
    public string defCPassword;
    public float TimeToShowDelayWindow = 0.0f;
    public float TimeToShowWindow = 0.1f;

    Regex RegexpPass = new Regex("^(?!openid-).{3,20}$");
    Regex RegexpUserName = new Regex("^(([a-zA-Z]{1})([a-zA-Z0-9_]{2,14}))$");
    Regex RegexpUser = new Regex(@"^\w+[\w\s_]{0,14}\w{1,1}$");
    Regex RegexpMail = new Regex(@"([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z]{2,6})");

    [HideInInspector]
    public bool IfNeedUpdate = false;

    public float desiredScreenHeight = 640f;
    public float loginY = 150f;
    public float nameY = 250f;
    public float emailY = 250f;
    public float passY = 250f;
    public float confirmY = 250f;

    #region private
    private Collider[] _collider;
    private UIWidget[] _widget;

    private CTimer tKeyboardClose = new CTimer();

    private CTimer _timer;
    private Action<List<string>> regDone;
    private Action regFail;

    #endregion

    #region public
    [HideInInspector] public float desiredYCurrent = 0;
    [HideInInspector] public float desiredY = 0;

    public Transform cameraToMove;
    public bool simulateKeyboard = false;
    #endregion
    private void Awake()
    {
        _timer = new CTimer(delegate{
            HelpFunc.SetActiveCollider(true, _collider, _widget);
        }
        );

        errorLabels.MessageLogic = new ErrorCreateUserMessagesLogic(errorLabels);
    }

    #region BaseWindow
    public void Show()
    {
        if(_collider == null)
        {
            _collider = spritesCollector.GetComponentsInChildren<Collider>();
        }
        if(_widget == null)
        {
            _widget = spritesCollector.GetComponentsInChildren<UIWidget>();
        }
        HelpFunc.Show(spritesCollector, TimeToShowDelayWindow, TimeToShowWindow, _collider, _widget, _timer);
    }
    public void Hide()
    {
        HelpFunc.Hide(spritesCollector, TimeToShowDelayWindow, TimeToShowWindow, _collider, _widget);
    }
    #endregion

    #region Link
    public void FB_SingUp()
    {
        Debug.Log("FB_SingUp");

        Hide();
        LoginScreen.Instance.FB_Login();
    }

    #endregion


    public void Update()
    {
        if (_timer != null)
        {
            _timer.Update(Time.deltaTime);
        }

        if (IfNeedUpdate)
        {
            IfNeedUpdate = false;
            SetChanges();
        }

        tKeyboardClose.Update(Time.deltaTime);

#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR
        if (TouchScreenKeyboard.visible || simulateKeyboard)
#endif
        {
            if (tKeyboardClose.enabled)
            {
                tKeyboardClose.Stop();
            }

            if (UIInput.selection == Input1.InputField)
            {
                desiredY = loginY;
            }
            if (UIInput.selection == Input2.InputField)
            {
                desiredY = nameY;
            }
            if (UIInput.selection == Input3.InputField)
            {
                desiredY = emailY;
            }
            if (UIInput.selection == Input4.InputField)
            {
                desiredY = passY;
            }
            if (UIInput.selection == Input5.InputField)
            {
                desiredY = confirmY;
            }
            if (desiredYCurrent <= 0)
            {
                desiredYCurrent = 0.01f;
            }
        }
#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR
        else if (!tKeyboardClose.enabled)
        {
            tKeyboardClose.Start(0.4f);
        }
#endif

        if (desiredYCurrent > 0)
        {
            desiredYCurrent = Mathf.Lerp(desiredYCurrent, desiredY, Time.deltaTime * 8f);
            if (desiredYCurrent.Approximately(0f))
            {
                desiredYCurrent = 0;
                desiredY = 0f;
            }

            if (cameraToMove != null)
            {
                Vector3 localPosition = cameraToMove.localPosition;
                localPosition.y = -desiredYCurrent;
                cameraToMove.localPosition = localPosition;
            }
            else
            {
                Vector3 localPosition = trans.localPosition;
                localPosition.y = desiredYCurrent;

                trans.localPosition = localPosition;
            }
        }
    }

    public void SetChanges()
    {
        FaceBook.SetText(textFaceBook);
        Cancel.SetText(textCancel);
        Create.SetText(textCreate);

        Input1.InputField.defaultText = getString(defName);
        Input1.SetText(getString(defName));

        Input2.InputField.defaultText = getString(defUsername);
        Input2.SetText(getString(defUsername));

        Input3.InputField.defaultText = getString(defEmail);
        Input3.SetText(getString(defEmail));

        Input4.InputField.defaultText = getString(defPassword);
        Input4.SetText(getString(defPassword));

        Input5.InputField.defaultText = getString(defCPassword);
        Input5.SetText(getString(defCPassword));
    }


    public string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    void Start()
    {
        Input1.SetCallBackOnValidClick
        (
            delegate ()
            {
                Debug.Log("Input1: valid click");
            }
        );
        Input1.SetCallBackOnTextSubmit
        (
            delegate ()
            {
                Debug.Log("Input1: text change + Input1.InputField.label.text");
                SelectNextInput();
            }
        );
        Input2.SetCallBackOnValidClick
        (
            delegate ()
            {
                Debug.Log("Input2: valid click");
            }
        );
        Input2.SetCallBackOnTextSubmit
        (
            delegate ()
            {
                Debug.Log("Input2: text change + Input2.InputField.label.text");
                SelectNextInput();
            }
        );
        Input3.SetCallBackOnValidClick
        (
            delegate ()
            {
                Debug.Log("Input3: valid click");
            }
        );
        Input3.SetCallBackOnTextSubmit
        (
            delegate ()
            {
                Debug.Log("Input3: text change + Input3.InputField.label.text");
                SelectNextInput();
            }
        );
        Input4.SetCallBackOnValidClick
        (
            delegate ()
            {
                Debug.Log("Input4: valid click");
            }
        );
        Input4.SetCallBackOnTextSubmit
        (
            delegate ()
            {
                Debug.Log("Input4: text change + Input4.InputField.label.text");
                SelectNextInput();
            }
        );	
        Input5.SetCallBackOnValidClick
        (
            delegate ()
            {
                Debug.Log("Input5: valid click");
            }
        );
        Input5.SetCallBackOnTextSubmit
        (
            delegate ()
            {
                Debug.Log("Input5: text change + Input5.InputField.label.text");
                SelectNextInput();
            }
        );	
        
        AddCreateClickCallBack(SignUp);
        AddCancelClickCallBack
        (
            delegate ()
            {
                if(regFail != null)
                {
                    regFail.Invoke();
                }
                Hide();
                KontagentBinding.customEvent("BACK", string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN" });
            }
        );

        tKeyboardClose = new CTimer(
            delegate ()
            {
                desiredY = 0;
            }
        );
    }

    void SelectNextInput()
    {
        if (Input5.InputField.isSelected)
        {
            SignUp();
        }
        if (Input4.InputField.isSelected)
        {
            Input5.InputField.isSelected = true;
        }
        if (Input3.InputField.isSelected)
        {
            Input4.InputField.isSelected = true;
        }
        if (Input2.InputField.isSelected)
        {
            Input3.InputField.isSelected = true;
        }
        if (Input1.InputField.isSelected)
        {
            Input2.InputField.isSelected = true;
        }

    }

    #region verify
    bool verifyUserName(string str)
    {
        return RegexpUserName.IsMatch(str);
    }

    bool verifyUser(string str)
    {
        return RegexpUser.IsMatch(str);
    }

    bool verifyPass(string str)
    {
        return RegexpPass.IsMatch(str);
    }

    bool verifyMail(string str)
    {
        return RegexpMail.IsMatch(str);
    }

    #endregion

    public void SignUp()
    {
        string userName = Input1.InputField.value.Trim();
        string user = Input2.InputField.value.Trim();
        string mail = Input3.InputField.value.Trim();
        string pass = Input4.InputField.value.Trim();
        string cpass = Input5.InputField.value.Trim();

        bool bUserName = verifyUserName(userName);
        bool bUser = verifyUser(user);
        bool bMail = verifyMail(mail);
        bool bPass = verifyPass(pass);
        bool bCPass = pass.Equals(cpass) && bPass;

        Debug.LogError(
            "user: " + bUser + 
            ",usern: " + bUserName + 
            ",mail: " + bMail + 
            ",pass: " + bPass + 
            ", cpass: " + bCPass
        );
        if (bUser && bUserName && bMail && bPass && bCPass)
        {
            HelpFunc.SetActiveCollider(false, _collider, _widget);
            Wrapper.Instance.LoginGuest(delegate (ErrorWrapper err)
            {
                WrapperManager.Instance.SignUp
                (
                    Input1.InputField.value.Trim(),
                    Input2.InputField.value.Trim(),
                    Input4.InputField.value.Trim(),
                    Input3.InputField.value.Trim(),
                    OnSignUp
                );
            });
            KontagentBinding.customEvent("USER_SIGNED_UP", string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "SUCCESS" });
        }
        else
        {
            #region Error messages
            if (!errorLabels)
            {
                Debug.LogError("Error Labels not found.");
                return;
            }
            else errorLabels.Labels.HideAllLabels();

            if (!bUser)
            {
                if (String.IsNullOrEmpty(user))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.USER_IS_EMPTY);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.USER_IS_EMPTY.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
                else
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.INCORECT_USER);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.INCORECT_USER.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
            }
            if (!bUserName)
            {
                if (String.IsNullOrEmpty(userName))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.USER_NAME_IS_EMPTY.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
                else
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.BAD_USER_NAME);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.BAD_USER_NAME.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
            }
            if (!bMail)
            {
                if (String.IsNullOrEmpty(mail))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.EMAIL_IS_EMPTY);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.EMAIL_IS_EMPTY.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
                else
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.BAD_USER_EMAIL);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.BAD_USER_EMAIL.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
            }
            if (!bPass)
            {
                if (String.IsNullOrEmpty(pass))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.PASSWORD_IS_EMPTY.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
                else
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.WRONG_PASSWORD);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.WRONG_PASSWORD.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
            }
            if (!bCPass)
            {
                if (!cpass.Equals(pass))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD);
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_NOT_EQUALS_PASSWORD.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                }
                else
                {
                    if (String.IsNullOrEmpty(cpass))
                    {
                        errorLabels.SetError(ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_EMPTY);
                        KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.CONFIRM_PASSWORD_IS_EMPTY.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                    }
                    else
                    {
                        errorLabels.SetError(ErrorWrapper.ErrCode.WRONG_CONFIRM_PASSWORD);
                        KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.WRONG_CONFIRM_PASSWORD.ToString(), string.Empty, new string[] { "LOGIN_FLOW", "SIGNUP_SCREEN", "ERROR" });
                    }
                }
            }
            #endregion

            PlayErrorEffects();
        }
    }


    public void OnSignUp(ErrorWrapper error)
    {
        Wrapper.Instance.Logout();
        Debug.LogWarning(error.ErrorMessage);
        if (!error.IsSuccess)
        {
            KontagentBinding.customEvent("SignUp: " + error.ErrorMessage);
            HelpFunc.SetActiveCollider(true, _collider, _widget);

            #region Error messages
            if (!errorLabels)
            {
                Debug.LogError("Error Labels not found.");
                return;
            }
            else errorLabels.Labels.HideAllLabels();

            errorLabels.SetError(error.ERROR_CODE);
            PlayErrorEffects();
            #endregion
        }
        else
        {
            errorLabels.Labels.HideAllLabels();
            HelpFunc.SetActiveCollider(false, _collider, _widget);

            NGUI_CreatePopup.instance.CreatePopup(string.Format(getString("POP_UP_TITLE_THANKS_REG"), Input1.InputField.value.Trim()),
                                                  getString("POP_UP_TEXT_PRESS_OK_LOGIN"),
                                                  new string[] { getString("POP_UP_BUTTON_OK") },
                                                  new float[] { 3f },
                                                  new Action[]
                                                  {
                                                    delegate
                                                    {
                                                        List<string> res = new List<string>();
                                                        res.Add(Input1.InputField.value.Trim());
                                                        res.Add(Input4.InputField.value.Trim());
                                                        if(regDone!=null){
                                                            regDone.Invoke(res);
                                                        }
                                                        Hide();
                                                        IADemo.needToTrackRegister = true;
                                                    }
                                                  }
            );

        }
    }

    public void AddCreateClickCallBack(Action call)
    {
        Create.AddCallback(call);
    }
    public void AddCancelClickCallBack(Action call)
    {
        Cancel.AddCallback(call);
    }
    public void AddFacebookClickCallBack(Action call)
    {
        FaceBook.AddCallback(call);
    }
    public void AddCallBackRegistDONE(Action<List<string>> call)
    {
        regDone = call;
    }
    public void AddCallBackRegistFAIL(Action call)
    {
        regFail = call;
    }
    private void PlayErrorEffects()
    {
        if (!errorEffects)
        {
            Debug.LogError("Error Effects not set.");
            return;
        }

        errorEffects.PlayShakeAndSoundEffect();
    }
}
