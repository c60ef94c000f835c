/*
 * Tracks connectivity and login state for the game. Each frame Update copies connection flags from
 * NetworkEngine, FB and Wrapper, and ToNotify starts a ping coroutine once more than TimeToNotify
 * seconds have passed. Ping results go through the NetworkAvailable setter. A change between true
 * and false fires CNLost or CNRecover, and each of these restarts the reconnect loop and runs its
 * subscriber list. Lost-connection signals end in PopupNoConnectionOther, which keeps a single
 * reconnect popup open through _isPopupShow. The events and FBLogin go through the static
 * Instance, so Awake must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Net;
using System.IO;
using Engine.Wrapper;

public class ManagerConnection : BaseObject {

    /// <summary>
    /// Assigned in Awake. The event accessors and FBLogin dereference it, so using them before
    /// Awake throws.
    /// </summary>
    public static ManagerConnection Instance;
    #region vars

    public bool IsConnected;
    public bool IsConnecting;
    public bool FBLoggedIn;
    public bool IsGuest;
    public bool WrrapperLoggedIn;

    [SerializeField]
    private bool _networkAvailable;
    public bool SimulateNoConnect;

    /// <summary>
    /// Serves two purposes: the idle time before a new ping starts, and the ping timeout inside
    /// CheckConnection.
    /// </summary>
    public float TimeToNotify = 3;
    public string PingAddress = "203.0.113.2";



    /// <summary>
    /// Setting this to true makes the next Update clear it and run urii once.
    /// </summary>
    public bool callUrii;

    #endregion vars
    /// <summary>
    /// Handlers are kept in Instance's list, not this object's. Remove drops the first matching
    /// entry from that list.
    /// </summary>
    public event Action OnConnectionLost
    {
        add { DelegateManager.AddDelegate(Instance._connectionLost, value); }
        remove
        {
            Instance._connectionLost.Remove(value);
        }
    }

    public event Action OnConnectionRecovered
    {
        add { DelegateManager.AddDelegate(Instance._connectionRecovered, value); }
        remove
        {
            Instance._connectionRecovered.Remove(value);
        }
    }
    void urii(){
        string strtest = GetHtmlFromUri("http://google.com");
        Debug.LogError(strtest);
    }

    /// <summary>
    /// Only edges fire events. For example, true→false appends "ping " to errorStr and calls
    /// CNLost, while false→true clears errorStr and calls CNRecover. The first write only clears
    /// _firstRun, so the first ping result raises no edge event.
    /// </summary>
    public bool NetworkAvailable
    {
        get { return _networkAvailable;}
        set
        {
            if(!_firstRun)
            {
                if (_networkAvailable && !value)
                {
                    errorStr += "ping ";
                    CNLost();
                }

                if (!_networkAvailable && value)
                {
                    errorStr = string.Empty;
                    CNRecover();
                }
            }
            else
                _firstRun = false;
            
            // This check runs on every write, including the first one, and before the field is
            // updated. As a result, each repeated false result calls OnConnectionLostBefore again.
            if (!_networkAvailable && !value)
            {
                OnConnectionLostBefore(new ErrorWrapper());
            }

            _networkAvailable = value;
            
        }
    }

    /// <summary>
    /// Hooks the wrapper's lost-connection callbacks. It also subscribes a handler that raises the
    /// popup only when the player is neither in select mode nor offline.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        WrapperManager.Instance.SetEventLostConnectionBefore(OnConnectionLostBefore);
        Wrapper.Instance.AddEvevtLostConnectionAfter(OnConnectionLostAfter);

        OnConnectionLost += () =>
        {
            if (!WindowMaster.Instance.Screens.SCSelectMode && !AISelectGameMode.Instance.IsOffline)
            {
                errorStr += "call back";
                PopupNoConnectionOther();
            }
        };
    }

    /// <summary>
    /// _checkNet gates ToNotify. It is false while a ping is in flight or the app is paused, so
    /// only one CheckConnection runs at a time.
    /// </summary>
    bool _checkNet = true;
    bool _firstRun = true;
    bool _firstUpdateDone;
    List<Action> _connectionLost = new List<Action>();
    List<Action> _connectionRecovered = new List<Action>();

    void Update()
    {
        if(callUrii){
            callUrii = false;
            urii();
        }
        // This auto-reconnect runs at most once, on the first Update, and only with the pref
        // set to 1.
        if (!_firstUpdateDone && _startTime == 0f && !IsConnecting && !IsConnected && NetworkAvailable && PlayerPrefs.GetInt("ofc.only.first.connect", -1) == 1 )
        {
            AlwaysTryRaconnect();
        }
        _firstUpdateDone = true;

        // CheckConnection resets this to 0. It therefore measures time since the current ping
        // began, which both ToNotify and the ping timeout read.
        _startTime += Time.deltaTime;

        // Without a server object, IsConnected and IsConnecting keep their last values.
        if (NetworkEngine.Instance != null && NetworkEngine.Instance.SFServer != null)
        {
            IsConnected = NetworkEngine.Instance.SFServer.IsConnected;
            IsConnecting = NetworkEngine.Instance.SFServer.IsConnecting;
        }

        FBLoggedIn = FB.IsLoggedIn;
        WrrapperLoggedIn = Wrapper.Instance.LOGGED;
        IsGuest = Wrapper.Instance.ISGUEST;

        ToNotify();
        if (_fbWatchTimer != null && _fbWatchTimer.enabled)
        {
            _fbWatchTimer.Update(Time.deltaTime);
        }
    }

    private bool isFirstRun = true;
    /// <summary>
    /// Pausing stops every coroutine on Instance, including an in-flight CheckConnection, so
    /// _checkNet is cleared here and set back on resume. The first resume only clears isFirstRun.
    /// Later resumes reconnect and restart keep-alive in the callback.
    /// </summary>
    void OnApplicationPause(bool pausedStatus)
    {
        if (pausedStatus)
        {
            Instance.StopAllCoroutines();
            NetworkEngine.Instance.StopKeepAlive();
            _checkNet = false;
        }
        else
        {
            _checkNet = true;
            if (!isFirstRun)
            {
                WrapperManager.Instance.Reconnect((error) =>
                {
                    NetworkEngine.Instance.StartKeepAlive();
                    Wrapper.Instance.ReconnectDirectDelegate(error);
                }, WrrapperLoggedIn);
            }
            else
                isFirstRun = false;
        }
    }

    /// <summary>
    /// Retries by recursion from its own callback. A failure, or a success that still leaves
    /// SFServer disconnected or NetworkAvailable false, starts another attempt. Each CNLost or
    /// CNRecover call starts a separate chain, so several chains can run at once.
    /// </summary>
    void AlwaysTryRaconnect()
    {
        WrapperManager.Instance.Reconnect((error) =>
        {
            if (error.IsSuccess)
            {
                if (!NetworkEngine.Instance.SFServer.IsConnected || !NetworkAvailable)
                    AlwaysTryRaconnect();
            }
            else
                AlwaysTryRaconnect();
        }
        ,WrrapperLoggedIn);
    }

    void CNLost()
    {
        Debug.LogError("CNLost");
        AlwaysTryRaconnect();
        // All with a lambda that returns true serves only as a loop: it invokes every handler in
        // registration order.
        _connectionLost.All(callback =>
        {
            callback();
            return true;
        });
    }

    void CNRecover()
    {
        Debug.LogError("CNRecover");
        AlwaysTryRaconnect();
        _connectionRecovered.All(callback =>
        {
            callback();
            return true;
        });
    }
    string errorStr = string.Empty;
    /// <summary>
    /// Called by the wrapper, and also by the NetworkAvailable setter on each repeated false
    /// result.
    /// </summary>
    void OnConnectionLostBefore(ErrorWrapper error)
    {
        if (!WindowMaster.Instance.Screens.SCSelectMode && !AISelectGameMode.Instance.IsOffline)
        {
            errorStr += "fox lost";
            PopupNoConnectionOther();
        }
    }

    void OnConnectionLostAfter(ErrorWrapper error)
    {
        if (AISelectGameMode.Instance.IsOffline)
        {
        }
    }
    #region utils
    void ToNotify()
    {
        // The coroutine starts only when checks are enabled, a Preloader exists, and the idle time
        // exceeds TimeToNotify. Clearing _checkNet blocks a second start until CheckConnection
        // sets it back.
        if (_checkNet && Preloader.instance != null
            && _startTime > TimeToNotify)
        {
            _checkNet = false;
            StartCoroutine(CheckConnection());
        }
    }

    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }
    #endregion utils


    bool _isPopupShow;
    float _startTime;

    public static void ClosePopup()
    {
        if(Instance != null)
            Instance._isPopupShow = false;
    }

    /// <summary>
    /// Counts consecutive ping timeouts. A successful ping resets it to 0.
    /// </summary>
    int _countOfFail = 0;
    void PopupNoConnectionOther()
    {
        // No popup appears while the server is connected and the network is up, or while select
        // mode is shown.
        if ((NetworkEngine.Instance.SFServer.IsConnected
            && NetworkAvailable) || WindowMaster.Instance.Screens.SCSelectMode)
            return;

        
        // _isPopupShow stays true until a button callback, ClosePopup or ResetPopups clears it, so
        // repeated signals do not stack popups.
        if (!_isPopupShow)
        {
            _isPopupShow = true;

            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_NO_CONNECT"),
                getString("POP_UP_TEXT_PLEASE_WAIT"),
                new string[] { getString("POP_UP_BUTTON_RECONECT"), getString("POP_UP_BUTTON_SELECT_GMODE") },
                new float[] {},
                new Action[] { () =>
                    {
                        if( !NetworkEngine.Instance.SFServer.IsConnected ||
                        !NetworkAvailable)
                        
                        {
                            if (!WindowMaster.Instance.Screens.SCSelectMode )
                            {
                                _isPopupShow = false;
                                errorStr += "no connect from popup";
                                PopupNoConnectionOther();
                            }
                        }

                        WrapperManager.Instance.Reconnect((error) => {

                            if (!WindowMaster.Instance.Screens.SCSelectMode )
                            {
                                _isPopupShow = false;
                            }
                        }, WrrapperLoggedIn);
                    }
                    ,
                    () =>
                    {
                        GameViewManager.Instance.GamesModeChange(true);
                            _isPopupShow = false;
                    }
                });
        }
    }

    public void ResetPopups(){
        _isPopupShow = false;
    }

   
    /// <summary>
    /// Polls the ping once per frame end. When SimulateNoConnect is true, only the timeout branch
    /// can run. For example, with TimeToNotify 3, each ping unfinished after 3 s raises
    /// _countOfFail. NetworkAvailable turns false only when the count was already 3, so the fourth
    /// consecutive timeout is the first to mark the network down.
    /// </summary>
    IEnumerator CheckConnection()
    {
        _startTime = 0;
        Ping ping = new Ping(PingAddress);
        while (true)
        {
            
            if (!SimulateNoConnect && ping.isDone)
            {
                NetworkAvailable = true;
                _checkNet = true;
                _countOfFail = 0;
                yield break;
            }
            else if (_startTime > TimeToNotify)
            {
                if(_countOfFail >= 3)
                    NetworkAvailable = false;
                errorStr += " [F] ";
                _checkNet = true;
                _countOfFail++;
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        // The request is synchronous and blocks the calling frame. Any exception, including the
        // one GetResponse throws for error statuses, yields an empty string.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try {
        
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // The accepted range is 200 to 298 inclusive. Any other status returns an empty
                // string.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        // We will read data via the response stream
                        char[] cs = new char[80];
                        // Makes a single Read of at most 80 chars. The loop then appends all 80
                        // array slots, so a two-char body "OK" comes back followed by 78 '\0'
                        // chars.
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html +=ch;
                        }
                    }
                }
            }
        } catch {
            return string.Empty;
        }
        return html;
    }


    public float TimeToWatchFB = 1;

    int _FbCallCount = 0;
    CTimer _fbWatchTimer;
    /// <summary>
    /// Replaces any earlier watch timer. Update ticks the new one while it is enabled. Each tick
    /// ends in one of three ways. If FB is logged in, it resets the count, stops the timer and
    /// calls callback. If only the wrapper is logged in, it stops the timer without calling
    /// callback. Otherwise it counts the miss and restarts the timer with TimeToWatchFB. On the
    /// 31st miss, and every 30th after that, LoginFBPress is cleared and the count restarts, but
    /// polling continues.
    /// </summary>
    public static void FBLogin(Action callback)
    {
        Instance._fbWatchTimer = new CTimer(() => {

            if (Instance.FBLoggedIn)
            {
                LoginScreen.Instance.LoginFBPress = false;
                Instance._FbCallCount = 0;
                Instance._fbWatchTimer.Stop();

                if (callback != null)
                    callback();
            }
            else if(Instance.WrrapperLoggedIn)
            {
                Instance._FbCallCount = 0;
                LoginScreen.Instance.LoginFBPress = false;
                Instance._fbWatchTimer.Stop();
            }
            else
            {
                if (Instance._FbCallCount >= 30)
                {
                    Instance._FbCallCount = 0;
                    LoginScreen.Instance.LoginFBPress = false;
                }
                Instance._FbCallCount++;
                Instance._fbWatchTimer.Start(Instance.TimeToWatchFB);
            }
        });
        Instance._fbWatchTimer.Start(Instance.TimeToWatchFB);
    }

}
