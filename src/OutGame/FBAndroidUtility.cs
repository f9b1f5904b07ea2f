/*
 * Calls static methods of a device-utility Java class to read the hardware address and the
 * external IP, passing the current activity to each. The activity is looked up once through
 * UnityPlayer and cached for later calls.
 */
using UnityEngine;
using System.Net.NetworkInformation;


namespace OutGame
{
    public class FBAndroidUtility
    {
        const string SDK_PACKAGE = "com.evranix.util.EvranixUtil";
        /// <summary>
        /// The class handle is created once, when the type is first used, and both calls share it.
        /// </summary>
        static AndroidJavaClass jc = new AndroidJavaClass(SDK_PACKAGE);

        static AndroidJavaObject _unityContext;

        public static AndroidJavaObject unityContext
        {
            get
            {
                if (_unityContext == null)
                    using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        _unityContext = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    }

                return _unityContext;
            }
        }

        public static string GetMacAddress_Android()
        {
            return jc.CallStatic<string>("GetMacAddress", unityContext);
        }

        public static string GetNetIp_Android()
        {
            return jc.CallStatic<string>("getOutNetIP", unityContext, 0);
        }
    }
}
