/*
 * A Unity component that owns the Google sign-in handler and exposes login, logout and profile
 * calls to game code. Initialize makes sure a GPLoginUtil object carries this component. Awake
 * then creates the Android handler and calls Init with that object's name. Native results arrive
 * through the OnMessage methods and are passed on as JSON strings to the onLoginSuccess and
 * onApiError delegates.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 提供方便plugin访问的接口.
/// </summary>
public class GoogleLoginPlugin : MonoBehaviour {
	public static GoogleLoginPlugin Instance;

  public Action<String> onLoginSuccess;
	public Action<String> onApiError;

	public IGoogleLoginHandler Handler {
		get;
		protected set;
	}

	public static void Initialize () {
		if (Instance == null) {
			Debug.Log("Initialize GPLogin");
		  GameObject pluginGO = GameObject.Find("GPLoginUtil");
			if (pluginGO == null) {
				pluginGO = new GameObject("GPLoginUtil");
			}

			if (pluginGO != null) {
				pluginGO.AddComponent<GoogleLoginPlugin>();
      }
		}
	}

	/// <summary>
	/// Only the first instance registers itself, survives scene loads and creates the handler;
	/// later instances leave Handler null.
	/// </summary>
	protected virtual void Awake () {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
    	Handler = new AndroidGoogleLoginHandler();
			Init();
    }
	}

	public void Init () {
		if (Handler != null) {
			Handler.Init(name);
		}
	}

	#region IGoogleLoginHandler implementation
	/// <summary>
	/// Handler is set only in the first instance's Awake, so these calls need that to have run.
	/// </summary>
	public void Login () {
    Handler.Login();
  }

	public void Logout ()  {
    Handler.Logout();
  }

	public void GetProfile () {
    Handler.GetProfile();
  }
	#endregion

	#region Messages received from native SDK
	public virtual void OnMessageApiError (string json) {
		Debug.Log("OnGoogleMessageApiError:" + json);
    if (onApiError != null) {
			onApiError(json);
    }
  }

	public virtual void OnMessageLoginSuccess (string json) {
		Debug.Log("OnGoogleMessageLoginSuccess:" + json);
    if (onLoginSuccess != null) {
			onLoginSuccess(json);
    }
  }

	/// <summary>
	/// Profile data is only logged; no delegate receives it.
	/// </summary>
	public virtual void OnMessageProfileReceived (string json) {
		Debug.Log("OnGoogleMessageProfileReceived:" + json);
  }
	#endregion
}
