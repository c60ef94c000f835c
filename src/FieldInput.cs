using UnityEngine;
using System;

public class FieldInput : BaseObject
{
    UIInput m_InputField; // Поля ввода на странице
    Action _callbackvalid; // Колбэк для валидации полей ввода
    Action _callbacktext_submit; // Колбэк для нажатия Enter на клавиатуре

    public UIInput InputField
    {
        get
        {
            // The lookup is lazy and cached, and the first child with a UIInput wins. If no child
            // has one, the search runs again on every access and returns null.
            if (m_InputField == null)
                for (int i = 0; i < transform.childCount; i++)
                {
                    var ch = transform.GetChild(i);

                    if (ch != null)
                    {
                        m_InputField = ch.GetComponent<UIInput>();
                        if (m_InputField != null) break;
                    }
                }

            return m_InputField;
        }
    }

    /// <summary>
    /// Both label kinds are written, and a null one is skipped. Without a child input this does
    /// nothing.
    /// </summary>
    public void SetText(string set_text)
    {
        if (InputField != null)
        {
            if (InputField.label != null)
                InputField.label.text = set_text;

            if (InputField.meshLabel != null)
                InputField.meshLabel.text = set_text;
        }
    }
    /// <summary>
    /// Вызвать для применения колбека для нажатия Enter на клавиатуре
    /// </summary>
    public void SetCallBackOnTextSubmit(Action act)
    {
        _callbacktext_submit = act;
    }
    /// <summary>
    /// With no submit callback set, this does nothing.
    /// </summary>
    public void TextValid()
    {
        if (_callbacktext_submit != null)
            _callbacktext_submit();
    }
    /// <summary>
    /// Вызвать для применения колбека для валидации полей ввода на странице
    /// </summary>
    public void SetCallBackOnValidClick(Action act)
    {
        _callbackvalid = act;
    }
    /// <summary>
    /// With no callback set, a click is ignored.
    /// </summary>
    public void ValidClick()
    {
        if (_callbackvalid != null)
            _callbackvalid();
    }
}
public class ValidateClick : MonoBehaviour
{

    public UISprite Validate;
    public FieldInput InputField;

    void OnClick()
    {
        InputField.ValidClick();
    }
}
