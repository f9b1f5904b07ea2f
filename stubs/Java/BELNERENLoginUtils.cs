/*
 * Stand-in for the Java platform sign-in class com.privifen.Login.BELNERENLoginUtils (a sign-in
 * service, not rebuilt): signing in always succeeds for this machine's local account with a fresh
 * token, per platform type; requests made while signed out answer through the fail callbacks of
 * the game object named in unityInit.
 */
using System;
using System.Collections.Generic;
using com.unity3d.player;

namespace com.privifen.Login
{
    /// <summary>
    /// Keeps one token per platform type in a static dictionary: loginIn and refreshAccessToken
    /// replace it, loginOut removes it, and the other calls only read it. Replies are queued
    /// through UnityPlayer.UnitySendMessage to the object named in unityInit, so they arrive on a
    /// later frame, not during the call.
    /// </summary>
    public class BELNERENLoginUtils
    {
        static string s_GameObjectName;
        static readonly Dictionary<int, string> s_Tokens = new Dictionary<int, string>();

        static void Reply(string methodName, string message)
        {
            UnityPlayer.UnitySendMessage(s_GameObjectName, methodName, message);
        }

        static bool SignedIn(int platformType, string failCallBack)
        {
            if (s_Tokens.ContainsKey(platformType))
            {
                return true;
            }
            Reply(failCallBack, "{\"platform\":" + platformType + ",\"error\":\"not signed in\"}");
            return false;
        }

        static void NewToken(int platformType)
        {
            s_Tokens[platformType] = Guid.NewGuid().ToString("N");
            Reply("loginSuccuessCallBack", "{\"platform\":" + platformType + ",\"token\":\"" + s_Tokens[platformType] + "\"}");
        }

        public static void unityInit(UnityPlayerActivity context, string gameObjectName)
        {
            s_GameObjectName = gameObjectName;
        }

        public static bool isLogin(int platformType)
        {
            return s_Tokens.ContainsKey(platformType);
        }

        public static void loginIn(UnityPlayerActivity context, int platformType)
        {
            NewToken(platformType);
        }

        public static void loginOut(int platformType)
        {
            s_Tokens.Remove(platformType);
        }

        public static string getToken(int platformType)
        {
            string token;
            return s_Tokens.TryGetValue(platformType, out token) ? token : string.Empty;
        }

        public static void refreshAccessToken(int platformType)
        {
            if (SignedIn(platformType, "loginFailCallBack"))
            {
                NewToken(platformType);
            }
        }

        public static void reqMeInfo(int platformType)
        {
            if (SignedIn(platformType, "getUserInfoFailCallBack"))
            {
                Reply("getUserInfoSuccuessCallBack", "{\"platform\":" + platformType + ",\"name\":\"" + Environment.UserName + "\"}");
            }
        }

        public static void reqMeFriends(int platformType)
        {
            if (SignedIn(platformType, "getMyFriendsFailCallBack"))
            {
                Reply("getMyFriendsSuccessCallBack", "[]");
            }
        }
    }
}
