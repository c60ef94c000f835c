/*
 * Holds a background sprite reference; its Start method is empty.
 */
using UnityEngine;
using Engine.Networking;


public class BottomInvitesSprite : MonoBehaviour 
{
    public UISprite background;

    void Start()
    {
    }
}
