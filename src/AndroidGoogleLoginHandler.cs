/*
 * Forwards the Google sign-in handler calls to an Android Java helper object, which Init creates
 * and passes the Unity game object name to.
 */
using UnityEngine;

public class AndroidGoogleLoginHandler : IGoogleLoginHandler {
	private AndroidJavaObject pluginObject;

	public AndroidGoogleLoginHandler () {
  }

	#region IGoogleLoginHandler implementation
	public void Init (string gameObjectName) {
    // Login and Logout call methods on this object, so Init has to run before them.
    pluginObject = new AndroidJavaObject("com.lorleren.googleutil.GoogleLoginHelper");
    pluginObject.Call("init", gameObjectName);
    Debug.Log("GPInit() called");
  }

	public void GetProfile () {
    Debug.Log("GPGetProfile() called");
  }

	public void Login () {
    pluginObject.Call("signIn");
    Debug.Log("GPLogin() called");
  }

	public void Logout ()  {
    pluginObject.Call("signOut");
    Debug.Log("GPLogout() called");
  }
	#endregion
}
