/*
 * Receives JSON messages from the platform SDK and reads callbackType, code and data from each
 * one. Only OnFinishInit is handled here: it runs Activation and then forwards the code and
 * message to the launch controller. After that, every message is passed unchanged to OnSdkCallBack
 * subscribers. Helper methods turn times into Unix seconds and report iOS as the store channel.
 */
using System;
using System.Collections.Generic;
using LitJson;
using PRIBETRO.Engine; // using for PatchMgr.cs
using UnityEngine;

namespace NtUniSdk.Unity3d
{
    /**
	 * 回调。
	 */
    public class SdkU3dCallbackInternal : MonoBehaviour
    {

        private static SdkU3dCallbackInternal m_instance;
        private static string ProjectName = "cytevo";
        private static string SourceName = "netease_p1";
        public const string CALLBACKTYPE_OnFinishInit = "OnFinishInit";

        public static Action<string> OnSdkCallBack;


        /// <summary>
        /// Returns the cached instance and searches the scene only when the cache is null or its
        /// object has been destroyed, since Unity's bool test covers both. Returns null if no such
        /// component exists.
        /// </summary>
        public static SdkU3dCallbackInternal GetInstance()
        {

            if (!m_instance)
            {
                m_instance = FindObjectOfType(typeof(SdkU3dCallbackInternal)) as SdkU3dCallbackInternal;
            }
            return m_instance;
        }

        /// <summary>
        /// The JsonData casts throw if callbackType is not a string or code is not an int. For
        /// OnFinishInit, data must also be a string. Unknown types skip the switch but still reach
        /// subscribers.
        /// </summary>
        public void OnSdkMsgCallback(String jsonstr)
        {
            JsonData jd = JsonMapper.ToObject(jsonstr);
            string ct = (string)jd["callbackType"];
            int code = (int)jd["code"];
            JsonData data = jd["data"];
            Debug.Log("LaunchDebug OnSdkMsgCallback " + ct + "," + jsonstr);
            switch (ct)
            {
                case CALLBACKTYPE_OnFinishInit:
                    OnFinishInit(code, (string)data);
                    break;
            }

            if (OnSdkCallBack != null)
            {
                OnSdkCallBack(jsonstr);
            }
        }

        /// <summary>
        /// Activation runs before the controller is notified. The notification is skipped when no
        /// controller instance exists.
        /// </summary>
        private void OnFinishInit(int code, string msg)
        {
            Activation();
            if (CLaunchCtrl.Inst != null)
            {
                CLaunchCtrl.Inst.OnFinishInit(code, msg);
            }
        }

        /// <summary>
        /// Measures from midnight 1970 interpreted as local time and truncates to whole seconds.
        /// For example, a value 90.7 seconds after that point gives 90.
        /// </summary>
        private static long ConvertToTimestamp(DateTime value)
        {
            TimeSpan span = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            return (long)span.TotalSeconds;
        }

        /// <summary>
        /// On iOS the SDK channel is replaced by app_store. A null channel becomes an empty string.
        /// </summary>
        private static string GetChannel()
        {
            string channel = SdkU3dInternal.getChannel();
            string platform = SdkU3dInternal.getPlatform();
            if ("ios".Equals(platform))
            {
                channel = "app_store";
            }
            return channel ?? string.Empty;
        }

        private static void AddBasicInfo(Dictionary<string, object> data)
        {
        }

        /// <summary>
        /// Returns early while the start time is still MinValue. Any exception, including one from
        /// a null PatchMgr.Inst, is swallowed.
        /// </summary>
        public static void StartGame()
        {
            try
            {
                if (PatchMgr.Inst.StartGameTime.Equals(DateTime.MinValue))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /**
		 * 用户激活；
		 * 需要在闪屏结束，进入游戏之前调用一次（通常直接在sdk的init回调中调用即可）。
		 */
        public static void Activation()
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        public static void Update_ForSyslog(int updateStatus)
        {
            try
            {
            }
            catch(Exception e)
            {
                Debug.LogException (e);
            }
        }
    }
}
