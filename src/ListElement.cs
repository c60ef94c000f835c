/*
 * Page indicator dot: a click asks the lobby to jump to its page, and On and Off toggle the filled
 * sprite.
 */
using UnityEngine;

public class ListElement : BaseObject {

    public GameObject Full;
    public GameObject Empty;

    public void OnClick() {
        GameViewManager.Instance.NextPage(this);
    }

    public void On() {
        Full.SetActive(true);
    }

    public void Off() {
        Full.SetActive(false);
    }
}
