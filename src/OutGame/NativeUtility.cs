using System;
using UnityEngine;

namespace OutGame
{
    public class NativeUtility
    {
        public static EnumNetworkType GetNetworkInfo()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
        return (EnumNetworkType)AndroidUtility.GetNetworkInfo_Android();
#else
            return EnumNetworkType.WiFi;
#endif
        }

        public static float GetBatteryLevel()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
		return AndroidUtility.GetBatteryLevel_Android();
#elif UNITY_IOS && !UNITY_EDITOR
		return  IOSUtility.GetBatteryLevel_IOS();
#else
            return 1f;
#endif
        }

        public static string GetMacAddress()
        {

#if UNITY_ANDROID && !UNITY_EDITOR
            return FBAndroidUtility.GetMacAddress_Android();
#elif UNITY_IOS && !UNITY_EDITOR
		return  FBIOSUtility.GetMacAddress_IOS();
#else
            return "";
#endif
        }

        public static string GetCarrierName()
        {
#if UNITY_ANDROID && !UNITY_EDITOR 
		return AndroidUtility.GetCarrierName_Android();
#elif UNITY_IOS && !UNITY_EDITOR 
		return IOSUtility.GetCarrierName_ios();
#else
            return "";
#endif
        }

        public static EnumNetworkType GetDetailNetworkInfo()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
        return (EnumNetworkType)AndroidUtility.GetDetailNetworkInfo_Android();
#else
            return EnumNetworkType.WiFi;
#endif
        }

        public static string GetPushToken()
        {
#if UNITY_ANDROID && !UNITY_EDITOR 
		return AndroidUtility.GetPushToken_Android();
#elif UNITY_IOS && !UNITY_EDITOR
		return PlayerPrefs.GetString("PushNotifications_DeviceToken");
#else
            return "";
#endif
        }

        public static string GetSystemTime()
        {
            return DateTime.Now.ToShortTimeString();
        }


        public static float GetScreenBrightness()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
		return AndroidBrightness.GetScreenBrightness();
#elif UNITY_IOS && !UNITY_EDITOR
		float cbf=IOSUtility.GetScreenBrightness_ios();
		if(cbf!=-1)
			return cbf;
		else
			return -1;
#else
            return -1;
#endif
        }
		public static void SetScreenBrightness(float val){
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidBrightness.SetScreenBrightness(val);
#elif UNITY_IOS && !UNITY_EDITOR
		IOSUtility.SetScreenBrightness_ios(val);
#endif
		}
		
		public static void RestoreScreenBrightness(){
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidBrightness.RestoreScreenBrightness();
#elif UNITY_IOS && !UNITY_EDITOR
		IOSUtility.SetScreenBrightness_ios(-1);
#endif
		}
		public static string GetNetIp()
		{
#if UNITY_ANDROID && !UNITY_EDITOR
		return FBAndroidUtility.GetNetIp_Android();
#else
            return "192.168.10.111";
#endif
        }
    }
}
