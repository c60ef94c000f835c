/*
 * Slides the create-game panel between window positions, snapping to startWindow on Awake and
 * tweening to a chosen window in MoveTo.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel), typeof(UIDraggablePanel))]
public class CreateGame_CameraControl : BaseObject {
    public static CreateGame_CameraControl instance;

    public Transform[] windows;
    public int startWindow;
    public int currentWindow;
    public float moveTime = 0.25f;

    private void Awake() {
        instance = this;
        if (windows != null && windows.Length > startWindow && windows[startWindow] != null) {
            transform.localPosition = windows[startWindow].transform.localPosition;
        }
    }

    public UITweener MoveTo(int num) {
        // Clamping to Length, not Length - 1, means that with 5 windows MoveTo(7) becomes 5 and
        // returns null, while MoveTo(-1) goes to window 0.
        num = Mathf.Clamp(num, 0, windows.Length);
        if (num < windows.Length && num >= 0 && windows[num] != null) {
            return TweenPosition.Begin(gameObject, moveTime, windows[num].transform.localPosition);
        }
        return null;
    }
}
