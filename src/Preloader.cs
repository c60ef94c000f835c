/*
 * Tracks loading progress as a weighted queue. RegisterAction adds a time estimate under a name or
 * a new GUID. FinishAction zeroes that entry and pushes the new progress to OnProgressChange
 * handlers, and FinishPreload runs the finish handlers. Awake sets the static instance used by the
 * event accessors. Start then begins guest login and shows mode selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
public class Preloader : BaseObject {

    public event Action<float> OnProgressChange
    {
        add { DelegateManager.AddDelegate(instance._OnProgressChange, value); }
        remove
        {
            instance._OnProgressChange.Remove(value);
        }
    }

    public static Preloader instance;
    List<System.Action<float>> _OnProgressChange = new List<Action<float>>();

    public event Action OnPreloadFinish
    {
        add { DelegateManager.AddDelegate(instance._OnPreloadFinishList, value); }
        remove
        {
            instance._OnPreloadFinishList.Remove(value);
        }
    }

    List<Action> _OnPreloadFinishList = new List<Action>();

    private Dictionary<string, float> preloadQueue = new Dictionary<string, float>();
    private float prevProgress = -1f;
    /// <summary>
    /// Progress is 1 minus remaining over total, and it is held at its maximum so it never
    /// decreases. For example, with A=0.25 and B=0.75, finishing A leaves 0.75 of 1, giving 0.25. A
    /// zero total returns 0 without touching prevProgress.
    /// </summary>
    public float progress
    {
        get
        {
            if (totalLoadTime > 0)
            {
                var sum = preloadQueue.Sum(v => v.Value);
                float val = 1 - sum / totalLoadTime;

                prevProgress = Mathf.Max(prevProgress, val);

                return prevProgress;
            }
            return 0;
        }
    }

    public string server;
    public int port;
    public static int AndroidSDKLevel = -1;

    private void Awake()
    {
        IOSNative.instance.Init();
        instance = this;

		FB.Init (delegate() {
            Debug.LogDevice("FB . Init");
			}, null, null);
    }

   
    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }


    void Start()
    {
        AndroidSDKLevel = HelpFunc.GetAndroidSDKLevel();
        server = PreloaderScreen.instance.m_serverAddrProd;
        port = 9933;

        PreloaderScreen.instance.ConnectAndLoginAsGuest();
        AISelectGameMode.Instance.Show();


    }
    int frameNumber = 0;
    /// <summary>
    /// Counts frames and forces a full collection on every tenth, waiting for the end of the frame
    /// between passes.
    /// </summary>
    IEnumerator RuntimeGC()
    {
        while (true)
        {
            frameNumber++;
            if (frameNumber >= 10)
            {
                frameNumber = 0;
                System.GC.Collect();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    float totalLoadTime = 0;
    public string RegisterAction()
    {
        return RegisterAction(0.25f);
    }

    public string RegisterAction(float time_estimate)
    {
        string action = System.Guid.NewGuid().ToString();
        RegisterAction(action, time_estimate);
        return action;
    }

    /// <summary>
    /// A duplicate name adds to both its entry and the total. For example, registering "x" at 0.25
    /// twice gives an entry of 0.5 and a total of 0.5.
    /// </summary>
    public void RegisterAction(string action_name, float time_estimate)
    {
        totalLoadTime += time_estimate;

        if (preloadQueue.ContainsKey(action_name))
        {
            preloadQueue[action_name] += time_estimate;
        }
        else
        {
            preloadQueue.Add(action_name, time_estimate);
        }
    }

    /// <summary>
    /// Finishing an already finished name zeroes it again and notifies again. An unknown name
    /// returns false without notifying.
    /// </summary>
    public bool FinishAction(string action_name)
    {
        if (preloadQueue.ContainsKey(action_name))
        {
            preloadQueue[action_name] = 0;
            NotifyOnProgressChange();
            return true;
        }
        else
            Debug.Log("Finished failed: action: " + action_name);
        return false;
    }

    void NotifyOnProgressChange()
    {
        float _progress = progress;
        _OnProgressChange.All(callback =>
        {
            callback(_progress);
            return true;
        });
    }

    /// <summary>
    /// Invokes every finish handler in registration order. It neither clears the list nor checks
    /// for unfinished actions.
    /// </summary>
    public void FinishPreload()
    {
        int count = 0;
        _OnPreloadFinishList.All(callback =>
            {
                count++;
                callback();
                return true;
            });
    }
}
