/*
 * Reports through a callback whether a feature is switched on, reading flags from store items
 * fetched by the wrapper's store manager. Offline, the callback runs at once with false. Online,
 * it runs only after the fetch, and only when every item involved exists and carries the ON or the
 * OFF flag. In any other case the problem is logged and the callback is never invoked, so callers
 * must not wait on it.
 */
using UnityEngine;
using Engine.Wrapper;
using System;

public class MFN
{
    /// <summary>
    /// Key of the master switch item; CheckIfFeatureEnabled needs it to be ON as well as the
    /// feature's own item.
    /// </summary>
    public const string AllFeatures = "SW_NONAME_FEATURE";
    public const string NativeFB = "SW_FB_NATIVE_INVITES";
    public const string BuildV1_07 = "SW_FEATURE_V1_07";
    public const string KontagentIOS = "SW_KONTAGENT_CALLS_ENABLED_IOS";
    public const string KontagentAndroid = "SW_KONTAGENT_CALLS_ENABLED_ANDROID";
}

public class ManagerFeatures : MonoBehaviour
{
    /// <summary>
    /// Flag values checked on store items; an item counts as valid only when it carries one of
    /// them.
    /// </summary>
    const int ON = 101;
	const int OFF = 100;

    public static ManagerFeatures Instance;

    void Awake()
    {
        Instance = this;
    }

    public static void CheckKontagent(Action<bool> result)
    {
        // Only this key is looked up, whatever the platform.
        string key = MFN.KontagentAndroid;
        
        if (AISelectGameMode.Instance.IsOffline)
        {
            if (result != null)
                result(false);
        }
        else
        {
            WrapperManager.Instance.STORE_MANAGER.GetStoreItems((error, map) =>
        {
            StoreItem storeItemIOS = null;
            if (map.ContainsKey(key))
                storeItemIOS = map[key];

            if (storeItemIOS != null)
            {
                // The result is true whenever ON is set, even if OFF is also set; otherwise it is
                // false.
                if (storeItemIOS.CheckFLag(OFF) || storeItemIOS.CheckFLag(ON))
                {   
                    if (result != null)
                        result(storeItemIOS.CheckFLag(ON));
                }
                else
                {
                    Debug.LogError("CheckIf " + key + " Enabled flag = " + storeItemIOS.flag);
                }
            }
            else
            {
                Debug.LogError("Check If Features Enabled failed item is null");
            }
        });
        }
    }

    public static void CheckIfFeatureEnabled(string feature_to_check, Action<bool> result)
    {
        if (AISelectGameMode.Instance.IsOffline)
        {
            if (result != null)
                result(false);
        }
        else
        {
            WrapperManager.Instance.STORE_MANAGER.GetStoreItems((error, map) =>
        {
            StoreItem storeItem1 = null;
            StoreItem storeItem2 = null;
            if (map.ContainsKey(feature_to_check))
                storeItem1 = map[feature_to_check];
            if (map.ContainsKey(MFN.AllFeatures))
                storeItem2 = map[MFN.AllFeatures];

            if (storeItem1 != null && storeItem2 != null)
            {
                // The master item is checked first. Only master ON with feature ON gives true;
                // master ON with feature OFF, or master OFF with feature ON, gives false.
                if (storeItem2.CheckFLag(OFF) || storeItem2.CheckFLag(ON))
                {
                    if (storeItem1.CheckFLag(OFF) || storeItem1.CheckFLag(ON))
                    {
                        if (result != null)
                            result(storeItem1.CheckFLag(ON) && storeItem2.CheckFLag(ON));
                    }
                    else
                    {
                        Debug.LogError("CheckIf " + feature_to_check + " Enabled flag = " + storeItem1.flag);
                    }
                }
                else
                {
                    Debug.LogError("CheckIfF All Features Enabled flag = " + storeItem2.flag);
                }
            }
            else
            {
                Debug.LogError("Check If Features Enabled failed item is null");
            }
        });
        }
    }
}
