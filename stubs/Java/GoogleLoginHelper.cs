/*
 * Stand-in for the Java Google sign-in helper com.lorleren.googleutil.GoogleLoginHelper (a
 * sign-in service, not rebuilt): signing in always succeeds for this machine's local account with
 * a fresh token; signing out while signed out answers with an error. Replies go to the game object
 * named in init.
 */
using System;
using com.unity3d.player;

namespace com.lorleren.googleutil
{
    public class GoogleLoginHelper
    {
        string m_GameObjectName;
        string m_Token;

        public void init(string gameObjectName)
        {
            m_GameObjectName = gameObjectName;
        }

        public void signIn()
        {
            m_Token = Guid.NewGuid().ToString("N");
            UnityPlayer.UnitySendMessage(m_GameObjectName, "OnMessageLoginSuccess",
                "{\"id\":\"" + Environment.UserName + "\",\"token\":\"" + m_Token + "\"}");
        }

        public void signOut()
        {
            if (m_Token == null)
            {
                UnityPlayer.UnitySendMessage(m_GameObjectName, "OnMessageApiError", "{\"error\":\"not signed in\"}");
            }
            m_Token = null;
        }
    }
}
