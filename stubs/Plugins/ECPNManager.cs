// Stand-in for the ECPN push-notification manager. The push service is not rebuilt, so no device token ever arrives.
using UnityEngine;

namespace SelsaNix.Scripts.PushNotifications
{
    public class ECPNManager : MonoBehaviour
    {
        public void RequestDeviceToken()
        {
        }

        public string GetDevToken()
        {
            return "";
        }
    }
}
