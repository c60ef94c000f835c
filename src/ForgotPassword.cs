/*
 * Runs the forgot-password panel, which takes an email address, checks it against a pattern and,
 * on a match, asks the server to send a new password through a short guest session. On a rejected
 * address it shows an error label with a shake and sound effect instead. LoginScreen opens the
 * panel by calling SetChanges and then Show, and registers done, fail and cancel callbacks. Start
 * wires Send to SendMail and Cancel to Hide. Update applies text changes when IfNeedUpdate is set,
 * and slides the camera or panel up while the on-screen keyboard is open.
 */
using UnityEngine;
using OFC.View;
using Engine.Wrapper;
using OFC.Logic;
using System.Text.RegularExpressions;

/// <summary>
/// With this attribute Update also runs in the editor, so setting IfNeedUpdate in the inspector
/// applies textSend, textCancel and defEmail through SetChanges without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class ForgotPassword : BaseObject
{
    public float TimeToShowWindow = 0.1f;

    Regex RegexpMail = new Regex(@"([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z]{2,6})");

    [SerializeField]
    private ErrorLabels errorLabels;

    [SerializeField]
    private ErrorEffects errorEffects;

    public FieldInput Input1;
    public NGUI_BaseButton Send;
    public NGUI_BaseButton Cancel;
    public Sprite2D_Collect sc;
    public string textSend;
    public string textCancel;
    public string defEmail;
    public bool IfNeedUpdate;

    /// <summary>
    /// Each AddSendRequest setter replaces the previously stored callback rather than adding to it.
    /// </summary>
    private System.Action regDone;
    private System.Action regFail;

    /// <summary>
    /// emailY is the offset to reach while the email field has focus, desiredY is the current
    /// target, and desiredYCurrent is the eased value actually applied each frame.
    /// </summary>
    public float emailY = 150.0f;
    public float desiredYCurrent = 0.0f;
    public float desiredY = 0.0f;
    public Transform cameraToMove;
    CTimer tKeyboardClose;
    public bool simulateKeyboard = false;

    public void AddSendClickCallBack(System.Action call)
    {
        Send.AddCallback(call);
    }

    public void AddCancelClickCallBack(System.Action call)
    {
        Cancel.AddCallback(call);
    }

    public void AddSendRequestDONE(System.Action call)
    {
        regDone = call;
    }

    public void AddSendRequestFAIL(System.Action call)
    {
        regFail = call;
    }

    private void Awake()
    {
        // Without errorLabels no message logic is installed; SendMail later checks the labels and
        // logs instead of showing an error.
        if (!errorLabels)
        {
            Debug.LogError("Error Labels not found.");
            return;
        }

        errorLabels.MessageLogic = new ErrorRecoverPasswordMessagesLogic(this.errorLabels);
    }

    public void Show()
    {
        // Show fades the collected sprites in over TimeToShowWindow, while Hide just deactivates
        // the object with no fade.
        sc.ShowWithAlphaFadeToOne(TimeToShowWindow, null);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        Send.AddCallback(SendMail);
        Cancel.AddCallback(Hide);

        // Fires after the keyboard has stayed closed for the delay given to Start in Update,
        // dropping the target offset so the view eases back down.
        tKeyboardClose = new CTimer(() =>
        {
            desiredY = 0;
        });
    }

    void SendMail()
    {
        string userMail = string.Empty;
        // When both labels exist, meshLabel is read last and its trimmed text wins.
        if (Input1.InputField.label != null)
            userMail = Input1.InputField.label.text.Trim();
        if (Input1.InputField.meshLabel != null)
            userMail = Input1.InputField.meshLabel.text.Trim();

        if (RegexpMail.IsMatch(userMail))
        {
            Debug.Log("Send Mail On Server");
            // The reset request runs inside a guest-login callback, and the guest session is
            // logged out as soon as the reset reply arrives, whatever its result.
            Wrapper.Instance.LoginGuest((error) =>
            {
                WrapperManager.Instance.ResetPassword(userMail, (err) =>
                {
                    Wrapper.Instance.Logout(null);

                    if (err.IsSuccess)
                        KontagentBinding.customEvent("NEW_PASS_SENT", string.Empty, "LOGIN_FLOW", "FORGOTTEN_PASS_SCREEN", "SUCCESS");
                    else
                        KontagentBinding.customEvent("NEW_PASS_ERROR", string.Empty, "LOGIN_FLOW", "FORGOTTEN_PASS_SCREEN", "SUCCESS");
                });

            });

            // The done callback, Hide and the confirmation popup run right after the request is
            // started, without waiting for the server reply.
            if (regDone != null)
                regDone();
            Hide();
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PASS_RECOVERY"), getString("POP_UP_TEXT_PASS_SEND"), new string[] { getString("POP_UP_BUTTON_OK") }, new float[] { 3.0f }, new System.Action[] { () =>
            {
            } });

            KontagentBinding.customEvent("PASS_RECOVERY_SUCCESS", string.Empty, "LOGIN_FLOW", "FORGOTTEN_PASS_SCREEN", "SUCCESS");
        }
        else
        {
            if (errorLabels && errorEffects)
            {
                // The placeholder defEmail that SetChanges writes into the field counts as an
                // empty address.
                if (string.IsNullOrEmpty(userMail) || userMail.Equals(defEmail))
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.EMAIL_IS_EMPTY);
                    errorEffects.PlayShakeAndSoundEffect();
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.EMAIL_IS_EMPTY.ToString(), string.Empty, "LOGIN_FLOW", "FORGOTTEN_PASS_SCREEN", "ERROR");
                }
                else
                {
                    errorLabels.SetError(ErrorWrapper.ErrCode.BAD_USER_EMAIL);
                    errorEffects.PlayShakeAndSoundEffect();
                    KontagentBinding.customEvent(string.Empty + ErrorWrapper.ErrCode.BAD_USER_EMAIL.ToString(), string.Empty, "LOGIN_FLOW", "FORGOTTEN_PASS_SCREEN", "ERROR");
                }
            }
            else
            {
                Debug.LogError("Error labels or effect not found.");
            }

            // regFail runs for every rejected address, even when the error labels or effects are
            // missing.
            if (regFail != null)
                regFail();
        }
    }

    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

    void Update()
    {
        if (IfNeedUpdate)
        {
            // The flag is cleared before SetChanges, so the texts are applied only once per time
            // the flag is set.
            IfNeedUpdate = false;
            SetChanges();
        }

        tKeyboardClose.Update(Time.deltaTime);
        if ((UIInput.mKeyboard != null && UIInput.mKeyboard.active) || simulateKeyboard)
        {
            if (tKeyboardClose.enabled)
                tKeyboardClose.Stop();

            if (UIInput.selection == Input1.InputField)
            {
                desiredY = emailY;
            }


            // Starting at 0.01 rather than 0 lets the easing block below begin, since it only runs
            // while the offset is above zero.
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
            // Eases about 8 × deltaTime of the remaining gap each frame; at 60 fps and a target of
            // 150, a start of 0.01 reaches about 20 after one frame.
            desiredYCurrent = Mathf.Lerp(desiredYCurrent, desiredY, Time.deltaTime * 8.0f);
            if (desiredYCurrent.Approximately(0f))
            {
                desiredYCurrent = 0f;
                desiredY = 0f;
            }

            Vector3 newCamPos;
            // The camera moves down (negative y) so the content appears to rise; without a camera,
            // this panel itself moves up by the same amount.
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

    public void SetChanges()
    {
        Send.SetText(textSend);
        Cancel.SetText(textCancel);

        // Sets the field's default text and writes defEmail into both labels, which is what later
        // lets SendMail treat that text as an empty address.
        Input1.InputField.defaultText = defEmail;
        if (Input1.InputField.label != null)
            Input1.InputField.label.text = defEmail;
        if (Input1.InputField.meshLabel != null)
            Input1.InputField.meshLabel.text = defEmail;
    }
}
