/*
 * Adds up horizontal drag distance from press to release. On release, it asks GameViewManager to
 * change page if that distance exceeds DistanceToChangePage.
 */
using UnityEngine;

public class DragPages : BaseObject
{
    public float Position = 0f;

    private void OnPress(bool pressed)
    {
        if (pressed) {
            this.Position = 0f;
            return;
        }

        if (Mathf.Abs( this.Position ) > GameViewManager.Instance.DistanceToChangePage) {
            GameViewManager.Instance.ChangePage( this.Position );
        }
    }

    private void OnDrag( Vector2 delta )
    {
        this.Position += delta.x;
    }
}
