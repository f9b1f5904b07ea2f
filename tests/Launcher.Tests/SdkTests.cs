/*
 * Drives the SDK wrappers for sign-in, payment, device info, screen brightness and attribution,
 * and records each callback as a string. Replies that come through the frame loop arrive only
 * after Application.RunFrame, so each test queues calls, runs a frame, and then checks the order
 * of the recorded replies.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OutGame;
using UnityEngine;
using Xunit;

public class SdkTests
{
    [Fact]
    public void J11_GoogleSignInRepliesReachTheCallbacks()
    {
        GoogleLoginPlugin.Initialize();
        var plugin = GoogleLoginPlugin.Instance;
        var replies = new List<string>();
        plugin.onLoginSuccess = json => replies.Add("login " + json);
        plugin.onApiError = json => replies.Add("error " + json);
        plugin.Login();
        Application.RunFrame();
        // Together the two Logout calls must add exactly one reply, an error, because the count
        // after this frame is two.
        plugin.Logout();
        plugin.Logout();
        Application.RunFrame();
        Assert.Equal(2, replies.Count);
        Assert.Contains("\"token\"", replies[0]);
        Assert.StartsWith("login ", replies[0]);
        Assert.StartsWith("error ", replies[1]);
    }

    [Fact]
    public void J12_PlatformSignInAnswersWhileSignedInAndFailsWhenSignedOut()
    {
        BELNERENLoginUtils.Initialize();
        var login = BELNERENLoginUtils.Instance;
        var replies = new List<string>();
        login.loginCallBack = msg => replies.Add("login " + msg);
        login.getUserInfoCallBack = msg => replies.Add("info " + msg);
        login.getMyFriends = (msg, ok) => replies.Add("friends " + ok);
        login.onApiError = msg => replies.Add("error");

        // Sign-in is kept per channel: logging in on 1 leaves channel 2 signed out, and the reply
        // arrives on the next frame.
        login.Login(1);
        Application.RunFrame();
        Assert.True(login.HasLogin(1));
        Assert.False(login.HasLogin(2));
        Assert.Contains(login.GetToken(1), replies[0]);
        login.GetUserInfo(1);
        login.GetMyFriends(1);
        // The three replies come back in call order: user info, friends with true, then a refresh
        // reply that contains the channel's token.
        login.RefreshAccessToken(1);
        Application.RunFrame();
        Assert.StartsWith("info ", replies[1]);
        Assert.Equal("friends True", replies[2]);
        Assert.Contains(login.GetToken(1), replies[3]);

        // After logout the same three calls fail. Info and refresh go to onApiError, and the
        // friends callback gets false. GetRange(4, 3) skips the four earlier replies.
        login.Logout(1);
        login.GetUserInfo(1);
        login.GetMyFriends(1);
        login.RefreshAccessToken(1);
        Application.RunFrame();
        Assert.False(login.HasLogin(1));
        Assert.Equal(new[] { "error", "friends False", "error" }, replies.GetRange(4, 3));
    }

    [Fact]
    public void J13_PaymentIsReportedOnlyWhenPaid()
    {
        var completed = new List<string>();
        int cancelled = 0;
        MyCardPayHelper.purchaseCompleteEvent += (result, goods, sandbox) => completed.Add(goods + " " + sandbox);
        MyCardPayHelper.purchaseCancelled += () => cancelled++;
        MyCardPayHelper.Initialize();
        Application.RunFrame();
        var pay = MyCardPayHelper.Instance;

        // With no paid answer the order ends in cancellation after a frame, raising
        // purchaseCancelled once and no completion.
        pay.StartPay("auth", "goods1");
        Application.RunFrame();
        Assert.Equal(1, cancelled);
        Assert.Empty(completed);

        // The SDK's answer for a paid order, which no stand-in gives.
        pay.StartPay("auth", "goods1");
        // These replies are handled during SendMessage, with no frame run. Only the goods1 order
        // with PayResult 3 raises purchaseCompleteEvent, passing 2 as the sandbox argument. The
        // goods2 order with PayResult 0 raises nothing.
        pay.gameObject.SendMessage("PayCompleted", "{\"ReturnCode\":\"1\",\"PayResult\":\"3\"}");
        pay.StartPay("auth", "goods2");
        pay.gameObject.SendMessage("PayCompleted", "{\"ReturnCode\":\"1\",\"PayResult\":\"0\"}");
        Assert.Equal(new[] { "goods1 2" }, completed);
    }

    [Fact]
    public void J14_DeviceInfoIsReadThroughTheJavaBridge()
    {
        var device = DeviceUtilHelper.Instance;
        // MCC and MNC come back empty, and the OS version is the host's OSDescription.
        Assert.Equal(string.Empty, device.GetMCC());
        Assert.Equal(string.Empty, device.GetMNC());
        Assert.Equal(RuntimeInformation.OSDescription, device.GetOsVersion());
        // The instance remembers the first call, so only the first CheckFirstIn gives "true".
        Assert.Equal("true", device.CheckFirstIn());
        Assert.Equal("false", device.CheckFirstIn());
        Assert.Equal(System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? "1" : "0", device.GetNetWorkType());
        // The MAC address is either empty or pairs of uppercase hex digits separated by colons.
        Assert.Matches("^([0-9A-F]{2}(:[0-9A-F]{2})*)?$", FBAndroidUtility.GetMacAddress_Android());
        Assert.Equal(EnumNetworkType.WiFi, NativeUtility.GetNetworkInfo());
    }

    [Fact]
    public void J15_BrightnessIsClampedAndRestored()
    {
        // Values are clamped into 0.01 to 1: 1.5 reads back as 1 and 0 as 0.01. After restore, Get
        // returns -1.
        AndroidBrightness.SetScreenBrightness(1.5f);
        Assert.Equal(1f, AndroidBrightness.GetScreenBrightness());
        AndroidBrightness.SetScreenBrightness(0f);
        Assert.Equal(0.01f, AndroidBrightness.GetScreenBrightness());
        AndroidBrightness.SetScreenBrightness(0.5f);
        Assert.Equal(0.5f, AndroidBrightness.GetScreenBrightness());
        AndroidBrightness.RestoreScreenBrightness();
        Assert.Equal(-1f, AndroidBrightness.GetScreenBrightness());
    }

    [Fact]
    public void J16_AttributionIsSetUpOnce()
    {
        // After the found callbacks object is destroyed, nothing more is found. So the two Init
        // calls left only one such object.
        SdkLauncher.Instance.Init();
        SdkLauncher.Instance.Init();
        var callbacks = (AppsFlyerTrackerCallbacks)Object.FindObjectOfType(typeof(AppsFlyerTrackerCallbacks));
        Assert.NotNull(callbacks);
        Object.Destroy(callbacks);
        Assert.Null(Object.FindObjectOfType(typeof(AppsFlyerTrackerCallbacks)));
        // InitBugly only has to return without throwing.
        SdkLauncher.Instance.InitBugly();
    }
}
