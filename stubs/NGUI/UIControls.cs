// Stand-in for NGUI 3.0 (Tasharen): UIButton, UIToggle, UISlider and UIInput (with the project's own UIInput additions).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIWidgetContainer
{
    // Enabled means the script is on and its collider can be hit.
    public bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;
            Collider col = collider;
            return col && col.enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null)
                col.enabled = value;
            else
                enabled = value;
        }
    }
}

public class UIToggle : UIWidgetContainer
{
    static List<UIToggle> mList = new List<UIToggle>();

    public static UIToggle current;

    // Toggles sharing a non-zero group are exclusive: turning one on turns the others off.
    public int group = 0;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive = false;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value); }
    }

    void OnEnable()
    {
        if (!mList.Contains(this))
            mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    void OnClick()
    {
        if (enabled)
            value = !value;
    }

    void Set(bool state)
    {
        // The active toggle of a group cannot be switched off by itself.
        if (!state && group != 0 && mIsActive)
            return;
        if (mIsActive == state)
            return;

        if (state && group != 0)
        {
            foreach (UIToggle t in mList.ToArray())
            {
                if (t != this && t != null && t.group == group && t.mIsActive)
                {
                    t.mIsActive = false;
                    t.Changed();
                }
            }
        }
        mIsActive = state;
        Changed();
    }

    void Changed()
    {
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

public class UISlider : UIWidgetContainer
{
}

// A text field: holds value, shows it (or defaultText when empty and not selected) on its label / meshLabel.
public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password,
    }

    // The input that has the focus, or null.
    public static UIInput selection;

    // The on-screen keyboard; there is none on the desktop, so it stays null unless someone assigns it.
    public static TouchScreenKeyboard mKeyboard;

    // When false, selecting another object does not take the focus away from the input.
    public static bool useAutoDeselect = true;

    public UILabel label;

    // Project addition: a TextMesh that shows the text like label does.
    public TextMesh meshLabel;

    public InputType inputType = InputType.Standard;

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";
    bool mDoInit = true;

    public static void HideKeyboard()
    {
        if (mKeyboard != null)
        {
            mKeyboard.active = false;
            mKeyboard = null;
        }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            if (mDoInit)
                Init();
            if (value == null)
                value = "";
            if (mValue != value)
            {
                mValue = value;
                UpdateLabel();
            }
        }
    }

    public string defaultText
    {
        get
        {
            if (mDoInit)
                Init();
            return mDefaultText;
        }
        set
        {
            if (mDoInit)
                Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value == isSelected)
                return;
            if (value)
            {
                UIInput old = selection;
                selection = this;
                if (old != null)
                    old.UpdateLabel();
                UpdateLabel();
                if (UICamera.selectedObject != gameObject)
                    UICamera.selectedObject = gameObject;
            }
            else
            {
                selection = null;
                UpdateLabel();
                if (UICamera.selectedObject == gameObject)
                    UICamera.selectedObject = null;
            }
        }
    }

    // The label's text at first use is the default text, as the label holds it in the scene.
    void Init()
    {
        mDoInit = false;
        if (string.IsNullOrEmpty(mDefaultText))
        {
            if (label != null)
                mDefaultText = label.text;
            else if (meshLabel != null)
                mDefaultText = meshLabel.text;
        }
    }

    void UpdateLabel()
    {
        if (mDoInit)
            Init();
        string shown;
        if (string.IsNullOrEmpty(mValue))
            shown = isSelected ? "" : mDefaultText;
        else if (inputType == InputType.Password)
            shown = new string('*', mValue.Length);
        else
            shown = mValue;

        if (label != null)
            label.text = shown;
        if (meshLabel != null)
            meshLabel.text = shown;
    }

    // Sent by UICamera when this object gains or loses the selection.
    void OnSelect(bool selected)
    {
        if (selected)
            isSelected = true;
        else if (useAutoDeselect)
            isSelected = false;
    }

    void OnDisable()
    {
        if (isSelected)
            isSelected = false;
    }
}
