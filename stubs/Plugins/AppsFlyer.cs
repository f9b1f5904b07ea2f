/*
 * Stand-in for the AppsFlyer attribution plug-in (AppsFlyer, AppsFlyerTrackerCallbacks; an
 * ad-attribution service, not rebuilt): it keeps the settings it is given and sends nothing.
 */
using UnityEngine;

public class AppsFlyer
{
    static string s_DevKey;
    static string s_AppID;
    static bool s_CollectAndroidID = true;
    static bool s_CollectIMEI = true;
    static string s_CallbackObjectName;

    public static void setAppsFlyerKey(string key)
    {
        s_DevKey = key;
    }

    public static void setAppID(string appID)
    {
        s_AppID = appID;
    }

    public static void setCollectAndroidID(bool collect)
    {
        s_CollectAndroidID = collect;
    }

    public static void setCollectIMEI(bool collect)
    {
        s_CollectIMEI = collect;
    }

    public static void init(string devKey, string callbackObjectName)
    {
        s_DevKey = devKey;
        s_CallbackObjectName = callbackObjectName;
        Debug.Log("AppsFlyer started for " + s_AppID + ", callbacks on " + s_CallbackObjectName);
    }
}

// The plug-in's callback receiver; no attribution reply comes here.
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
