/*
 * Provides a lazily created singleton that starts the install-attribution SDK at most once and,
 * separately, crash reporting. Init sets a flag before doing any work, so repeated calls return
 * immediately. InitAppsFlyer sets the key and bundle ID, turns off Android ID and IMEI collection,
 * then makes sure a GameObject with the callback name carries the tracker callback component.
 * InitBugly is not reached from Init and must be called on its own.
 */
using UnityEngine;
using PRIBETRO.Engine;

public class SdkLauncher
{
    private static SdkLauncher _instance = null;
    private bool inited = false;

    public static SdkLauncher Instance
    {
        get
        {
            // The singleton is not thread-guarded, so the first access is expected on the main
            // thread.
            if (_instance == null)
            {
                _instance = new SdkLauncher();
            }
            return _instance;
        }
    }

    public static string GetAppStoreID()
    {
        return "YOUR_APP_STORE_ID";
    }

    public void Init()
    {
        if (inited)
            return;
        inited = true;
        InitAppsFlyer();
    }

    private void InitAppsFlyer()
    {
        Debug.Log("InitAppsFlyerSDK");
        string appsFlyerId = "YOUR_APPSFLYER_DEV_KEY";
        AppsFlyer.setAppsFlyerKey(appsFlyerId);
        AppsFlyer.setAppID(Application.bundleIdentifier);

        AppsFlyer.setCollectAndroidID(false);
        AppsFlyer.setCollectIMEI(false);

        string objName = "AppsFlyerTrackerCallbacks";
        AppsFlyer.init(appsFlyerId, objName);
        // The object is looked up by the same name passed to init and created if it is absent.
        // Because Init runs this only once, the component is added a single time.
        var checkObj = GameObject.Find(objName);
        if (checkObj == null)
            checkObj = new GameObject(objName);
        if (checkObj != null)
            checkObj.AddComponent<AppsFlyerTrackerCallbacks>();
    }

    public void InitBugly()
    {
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        //add listener
        BuglyAgent.EnableExceptionHandler();
    }

    /// <summary>
    /// Only logs the reported condition, stack trace and log type.
    /// </summary>
    public void buglyCallback(string condition, string stackTrace, LogType type)
    {
        Debug.LogFormat("fb_buglyCallbACK-- condition:{0} trace:{1} type:{2}", condition, stackTrace, type.ToString());
    }
}
