/*
 * Ties Kontagent sessions and the server connection into the preloader's flow. When preloading
 * finishes, the handler set in Awake asks ManagerFeatures whether Kontagent is enabled, then
 * starts or stops the session to match the latest pause state, which OnApplicationPause keeps
 * current. ConnectAndLoginAsGuest registers the "OnConnected" action with the preloader and
 * finishes it when the attempt returns, failed or not. On success it also starts a session and
 * hooks interstitial caching to show ads.
 */
using UnityEngine;
using Engine.Wrapper;
using ChartboostSDK;

public class PreloaderScreen : BaseObject
{
    public static PreloaderScreen instance;
    public bool offlineRun = false;
    public string m_serverAddr = "ofc.projects.test.example";
    public string m_serverAddrProd = "ofc-game.prod.example";
    public int m_serverPort = 9934;

    bool _kontagentEnable = false;
    bool _lastPauseState = false;

    public bool StartConnection;
    
    void StartKontagent()
    {
        Debug.Log("StartKontagent");
        KontagentBinding.startSession("YOUR_KONTAGENT_API_KEY", false, string.Empty, true, string.Empty, string.Empty, "YOUR_APPLE_APP_ID", "YOUR_FACEBOOK_APP_ID", true);

        KontagentBinding.sendDeviceInformation(null);
        Debug.Log("StartKontagent.Android");
        KontagentBinding.customEvent("UNITY_ANDROID", null);
    }

    void StopKontagent()
    {
        Debug.Log("StartKontagent");
        KontagentBinding.stopSession();
    }

    void OnApplicationPause(bool pausedStatus)
    {
        // Stored even while Kontagent is disabled, so the feature check can apply the most recent
        // pause state once it answers.
        _lastPauseState = pausedStatus;
        KontagetnState(pausedStatus);
    }

    void Awake()
    {
        instance = this;

        Preloader.instance.OnPreloadFinish += ()=>
            ManagerFeatures.CheckKontagent((val) =>
            {
                _kontagentEnable = val;
                KontagetnState(_lastPauseState);
            });
    }

    void KontagetnState(bool val)
    {
        // Does nothing until the feature check has returned true; after that, paused stops the
        // session and resumed starts it.
        if (_kontagentEnable)
            if (val)
                StopKontagent();
            else StartKontagent();
    }

    public void ConnectAndLoginAsGuest()
    {
        if (!offlineRun)
        {
            WrapperManager.Instance.SetEventLostConnectionBefore(OnConnectionLostBefore);
            Wrapper.Instance.AddEvevtLostConnectionAfter(OnConnectionLostAfter);

            Preloader.instance.RegisterAction("OnConnected", 1);
            StartConnection = true;

            WrapperManager.Instance.Connect(Preloader.instance.server, Preloader.instance.port, (error) =>
            {                
                // Cleared before either branch, so the flag is false once the attempt has
                // returned, success or failure.
                StartConnection = false;
                if (!error.IsSuccess)
                    Preloader.instance.FinishAction("OnConnected");
                else               
                {

					StartKontagent();
                    Chartboost.didCacheInterstitial += (obj) =>
                    {
                        // Each time an interstitial is cached, the bought features are fetched and
                        // the ad is shown only when premium is false.
                        WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures((_error, bf) =>
                        {
                            if (!bf.premium)
                            {
                                Chartboost.showInterstitial(CBLocation.Default);
                                KontagentBinding.customEvent("SHOW_AD", null);
                            }
                        });
                    };

                    Preloader.instance.FinishAction("OnConnected");
                }
            });
        }
    }

    void OnConnectionLostBefore(ErrorWrapper error)
    {
        KontagentBinding.customEvent("OnConnectionLostBefore", null);
    }

    void OnConnectionLostAfter(ErrorWrapper error)
    {
        KontagentBinding.customEvent("OnConnectionLostAfter", null);
    }
}
