/*
 * Stand-in for the Bugly crash-report plug-in (BuglyAgent; a crash-report service, not rebuilt):
 * once its exception handler is enabled, an unhandled exception is written to the log instead of
 * being sent.
 */
using System;
using UnityEngine;

public class BuglyAgent
{
    static bool s_DebugMode;
    static string s_AppId;
    static bool s_HandlerEnabled;

    public static void ConfigDebugMode(bool enable)
    {
        s_DebugMode = enable;
    }

    public static void InitWithAppId(string appId)
    {
        s_AppId = appId;
    }

    public static void EnableExceptionHandler()
    {
        if (s_HandlerEnabled)
        {
            return;
        }
        s_HandlerEnabled = true;
        AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            Debug.LogError("crash report for " + s_AppId + ": " + e.ExceptionObject);
    }
}
