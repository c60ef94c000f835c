/*
 * Displays one chat message as a row of title, date and text labels, aligned left or right and
 * tinted as new or old. SetMessage fills the labels and assigns MessagePosition. That setter runs
 * ChangeDirection and then Sizz, but only when the side actually changes. MessageState then picks
 * the colour. Update supports tweaking: in debug mode the static forAll shares one background
 * colour across every instance, and two one-shot flags record the title's current position as the
 * left or right anchor.
 */
using System;

using Elvinex.Helpers.ExtensionMethods;

using UnityEngine;


[ExecuteInEditMode]
public class ChatMessageElement : MonoBehaviour {

    [SerializeField] private UILabel LTitle;
    [SerializeField] private UILabel LData;
    [SerializeField] private UILabel LMessage;
    [SerializeField] private UISprite BkGround;

    [SerializeField] private Color NewMsg;

    [SerializeField] private Color OldMsg;

    [SerializeField] private Vector3 RightTransform;

    [SerializeField] private Vector3 LeftTransform;

    /// <summary>
    /// Starts as None, so the first assignment of Left or Right always passes the equality check
    /// and lays the row out.
    /// </summary>
    private ETextPosition _msgpos = ETextPosition.None;

    public int MessageNumber;

    public ETextPosition MessagePosition {
        get { return _msgpos; }
        set {

            if (value == _msgpos) {
                return;
            }

            _msgpos = value;
            ChangeDirection();
            Sizz();
        }
    }

    public ETextPosition textpos;
    public bool isDebug = false;
    public bool ChangeColorAll;
    public bool ChangeTextPos;
    public Color BKColor;
    public static Color forAll;
    public bool ApplayTitleLeftPosition = false;
    public bool ApplayTitleRightPosition = false;

    public void SetMessage(ChatMessageClass sms, int number, ETextPosition pos, DateTime dt) {
        MessageNumber = number;
        LTitle.text = (sms.IsMe == true) ? Localization.instance.Get("PR_IT_IS_ME") : sms.Sender;
        LData.text = "(" + sms.Date + ")";
        LMessage.text = sms.Msg;
        MessagePosition = pos;
        // The row counts as new when it is an unread message from someone else, or when its date
        // is at or after the server time recorded at login.
        MessageState(sms.IsNew && !sms.IsMe || sms.Date >= HandlerChat.ServerTimeByLogin);
    }

    private void ChangeDirection() {
        switch (_msgpos) {
            case ETextPosition.Left:
                LMessage.pivot = LData.pivot = LTitle.pivot = UIWidget.Pivot.TopLeft;
                LTitle.transform.localPosition = LeftTransform;
                break;
            case ETextPosition.Right:
                LMessage.pivot = LData.pivot = LTitle.pivot = UIWidget.Pivot.TopRight;
                LTitle.transform.localPosition = RightTransform;
                break;
        }
    }

    private void Sizz() {

        // On the left side the date sits right of the title, e.g. title width 80 gives x = 90. On
        // the right side it sits left of the right anchor, e.g. anchor x 300 gives 300 - 80 - 10 =
        // 210.
        float xValue = (_msgpos == ETextPosition.Left) ? LTitle.width + 10 : RightTransform.x - LTitle.width - 10f;
        LData.gameObject.transform.localPosition = new Vector3(xValue, LData.gameObject.transform.localPosition.y, LData.gameObject.transform.localPosition.z);

        // Only even-numbered rows show a background, giving alternating stripes; its height spans
        // title plus message with 20 units of padding.
        BkGround.gameObject.SetActive(MessageNumber % 2 == 0);
        if (MessageNumber % 2 == 0) {
            BkGround.height = GetHeight() + 20;
        }
    }

    private void MessageState(bool isNew) {
        
        LTitle.color = isNew ? NewMsg : OldMsg;
        LData.color = isNew ? NewMsg : OldMsg;
        LMessage.color = isNew ? NewMsg : OldMsg;
    }

    public int GetHeight() {
        return LTitle.height + LMessage.height;
    }

    private void Update() {

        if (isDebug == true) {

            if (ChangeColorAll == true) {

                forAll = BKColor;
            }

            if (ChangeTextPos == true) {
                MessagePosition = textpos;
            }

            BkGround.color = forAll;
        }

        // One-shot flag: it clears itself and stores wherever the title currently sits as the left
        // anchor.
        if (ApplayTitleLeftPosition == true) {
            ApplayTitleLeftPosition = false;
            LeftTransform = LTitle.gameObject.transform.localPosition;
        }

        if (ApplayTitleRightPosition == true) {
            ApplayTitleRightPosition = false;
            RightTransform = LTitle.gameObject.transform.localPosition;
        }
    }

    public enum ETextPosition
    {
        None,
        Left,
        Right
    };
}
