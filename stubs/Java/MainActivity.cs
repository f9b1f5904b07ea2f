/*
 * Stand-in for the Java device-info class com.lorleren.fbutil.MainActivity: each value is read
 * from this machine where it has the thing, and is empty where a phone part is missing (no SIM:
 * no MCC or MNC; no location service).
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using com.unity3d.player;

namespace com.lorleren.fbutil
{
    public class MainActivity
    {
        static bool s_FirstInChecked;

        static string ReadMachineFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }

        public static string getMCC(UnityPlayerActivity context)
        {
            return string.Empty;
        }

        public static string getMNC(UnityPlayerActivity context)
        {
            return string.Empty;
        }

        public static string getSystemLanguage()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public static string getCountry()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        public static string getSystemModel()
        {
            return ReadMachineFile("/sys/devices/virtual/dmi/id/product_name");
        }

        public static string getDeviceBrand()
        {
            return ReadMachineFile("/sys/devices/virtual/dmi/id/sys_vendor");
        }

        public static string getOsVersion()
        {
            return RuntimeInformation.OSDescription;
        }

        public static string isX86()
        {
            var arch = RuntimeInformation.OSArchitecture;
            return (arch == Architecture.X86 || arch == Architecture.X64) ? "true" : "false";
        }

        // The time the app's data folder was made, in milliseconds since 1970.
        public static string getAppInstallTime(UnityPlayerActivity context)
        {
            var made = Directory.GetCreationTimeUtc(UnityEngine.Application.persistentDataPath ?? string.Empty);
            return new DateTimeOffset(made).ToUnixTimeMilliseconds().ToString();
        }

        public static string getAndroidID(UnityPlayerActivity context)
        {
            return ReadMachineFile("/etc/machine-id");
        }

        public static string checkFirstIn(UnityPlayerActivity context)
        {
            bool first = !s_FirstInChecked;
            s_FirstInChecked = true;
            return first ? "true" : "false";
        }

        // As OutGame.EnumNetworkType: 0 no network, 1 connected.
        public static int getNetworkState(UnityPlayerActivity context)
        {
            return NetworkInterface.GetIsNetworkAvailable() ? 1 : 0;
        }

        public static string GetLocationArea(UnityPlayerActivity context)
        {
            return string.Empty;
        }
    }
}
