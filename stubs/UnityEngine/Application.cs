/*
 * Stand-in for the Unity engine's Application, Screen and RuntimePlatform, and for its player
 * loop: the host runs the game one frame at a time with RunFrame.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        internal static int s_FrameCount;
        internal static double s_Time;

        // The setters of the three paths are for the host, which says where the player's files are.
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static string bundleIdentifier { get; set; }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; }

        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
            {
                quitting();
            }
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        // For the host: one frame, paced by targetFrameRate. Start runs for what is new, messages
        // from the Java side are delivered, then the coroutines resume.
        public static void RunFrame()
        {
            if (targetFrameRate > 0)
            {
                double wait = s_Time + 1.0 / targetFrameRate - s_Clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            s_Time = s_Clock.Elapsed.TotalSeconds;
            s_FrameCount++;
            GameObject.StartPending();
            com.unity3d.player.UnityPlayer.DeliverMessages();
            Coroutine.StepAll();
        }
    }

    public static class Screen
    {
        // The setters are for the host, which has no real screen.
        public static int width { get; set; }
        public static int height { get; set; }
    }
}
