/*
 * iOS implementation of the Google sign-in handler. Each method calls a matching native function
 * linked into the app binary through DllImport of "__Internal", then logs the call.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// iOS版 google登录接口实现.
/// </summary>
public class IOSGoogleLoginHandler : IGoogleLoginHandler {

	#region IGoogleLoginHandler implementation
	/// <summary>
	/// The native functions return int values, which these wrappers ignore; the game object name
	/// goes straight through to native code.
	/// </summary>
	public void Init (string gameObjectName) {
    _GooglePlugin_Init(gameObjectName);
    Debug.Log("Init() called");
  }

	public void Login () {
    _GooglePlugin_Login();
    Debug.Log("Login() called");
  }

	public void Logout ()  {
    _GooglePlugin_Logout();
    Debug.Log("Logout() called");
  }

	public void GetProfile () {
    _GooglePlugin_GetProfile();
    Debug.Log("GetProfile() called");
  }
	#endregion

	#region DLLImports
	// Local iOS Plugins
	[DllImport ("__Internal")]
	private static extern int _GooglePlugin_Init(string gameObjectName);

	[DllImport ("__Internal")]
	private static extern int _GooglePlugin_Login();

	[DllImport ("__Internal")]
	private static extern int _GooglePlugin_Logout();

	[DllImport ("__Internal")]
	private static extern int _GooglePlugin_GetProfile();
	#endregion
}
