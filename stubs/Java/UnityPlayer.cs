/*
 * Stand-in for the Java side of the Unity player on the phone: com.unity3d.player.UnityPlayer
 * (the current activity, and UnitySendMessage, which hands a message to a named game object on the
 * next frame, as the player does) and the activity's window, whose attributes hold the screen
 * brightness (-1: no override).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
        static readonly List<Action> s_Messages = new List<Action>();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            lock (s_Messages)
            {
                s_Messages.Add(() =>
                {
                    var target = GameObject.Find(gameObjectName);
                    if (target == null)
                    {
                        Debug.LogError("UnitySendMessage: no game object " + gameObjectName);
                        return;
                    }
                    target.SendMessage(methodName, message);
                });
            }
        }

        // Called by the frame.
        internal static void DeliverMessages()
        {
            Action[] due;
            lock (s_Messages)
            {
                due = s_Messages.ToArray();
                s_Messages.Clear();
            }
            foreach (var deliver in due)
            {
                deliver();
            }
        }
    }

    public class UnityPlayerActivity
    {
        readonly Window m_Window = new Window();

        // No separate UI thread here: the runnable runs at once.
        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            runnable();
        }

        public Window getWindow()
        {
            return m_Window;
        }
    }

    public class Window
    {
        LayoutParams m_Attributes = new LayoutParams();

        // A copy: a change takes effect once it is written back with setAttributes.
        public LayoutParams getAttributes()
        {
            return new LayoutParams { screenBrightness = m_Attributes.screenBrightness };
        }

        public void setAttributes(LayoutParams attributes)
        {
            m_Attributes = attributes;
        }
    }

    public class LayoutParams
    {
        public float screenBrightness = -1;
    }
}
