/*
 * Stand-in for the platform SDK's Unity bridge NtUniSdk.Unity3d.SdkU3dInternal: a standalone
 * player has no SDK channel, and its platform is the player's own.
 */
using UnityEngine;

namespace NtUniSdk.Unity3d
{
    public class SdkU3dInternal
    {
        public static string getChannel()
        {
            return string.Empty;
        }

        public static string getPlatform()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "ios"
                : Application.platform == RuntimePlatform.Android ? "android" : "win32";
        }
    }
}
