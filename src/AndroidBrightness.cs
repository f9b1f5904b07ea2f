/*
 * Reads and changes the current activity's window brightness through Unity's Java bridge. Set and
 * Restore post their change with runOnUiThread. Get reads the window attributes directly on the
 * calling thread. All three ignore any exception, and Get then returns -1.
 */
using UnityEngine;
using System;

public class AndroidBrightness
{
	public static void SetScreenBrightness(float val)
	{
		// Clamps the value to the range 0.01 to 1. For example, 0 becomes 0.01 and 1.5 becomes 1.
		if (val < 0.01f)
		{
			val = 0.01f;
		}
		if (val > 1.0f)
		{
			val = 1.0f;
		}
		try
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("runOnUiThread", new AndroidJavaRunnable(
				() =>
			{
				AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow");
				AndroidJavaObject attr = window.Call<AndroidJavaObject>("getAttributes");
				// The new value takes effect only after the changed attributes are written back
				// with setAttributes.
				attr.Set<float>("screenBrightness", val);
				window.Call("setAttributes", attr);
			}));
		}
		catch (Exception e)
		{

		}
	}

	public static float GetScreenBrightness()
	{
		try
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow");
			AndroidJavaObject attr = window.Call<AndroidJavaObject>("getAttributes");
			return attr.Get<float>("screenBrightness");
		}
		catch (Exception e)
		{
		}
		// Android also uses -1 when the window has no brightness override, so this value covers
		// both that case and failure.
		return -1;
	}

	public static void RestoreScreenBrightness()
	{
		try
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("runOnUiThread", new AndroidJavaRunnable(
				() =>
			{
				AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow");
				AndroidJavaObject attr = window.Call<AndroidJavaObject>("getAttributes");
				// Setting -1 removes the window override, so the system brightness applies again.
				attr.Set<float>("screenBrightness", -1);
				window.Call("setAttributes", attr);
			}));
		}
		catch (Exception e)
		{

		}
	}
}
