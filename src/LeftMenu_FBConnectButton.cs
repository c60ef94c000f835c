/*
 * Shows the target object every frame only while the player is not logged in to Facebook.
 */
using UnityEngine;
using OFC.FaceBook;

public class LeftMenu_FBConnectButton : MonoBehaviour
{
    public static LeftMenu_FBConnectButton instance;
    public GameObject target;

    private void Awake()
    {
        instance = this;
    }

    public void ShowFBButton(bool flag)
    {
    }

    void Update()
    {
        target.gameObject.SetActive(!FB.IsLoggedIn);
    }
}
