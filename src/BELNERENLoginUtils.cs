/*
 * Connects Unity to a Java login class on Android. Initialize makes sure one GameObject named by
 * gameObjectName carries this component, and that component's Awake sets the static Instance and
 * calls Init. Init creates the Java object and passes it the current activity and the GameObject
 * name. The request methods pass an int platform type to static Java methods. HasLogin and
 * GetToken return their value directly; the others return nothing, and their results arrive later
 * as single strings through the public callback methods, which forward them to the Action fields.
 */
using System;
using UnityEngine;

public class BELNERENLoginUtils : MonoBehaviour {
	/// <summary>
	/// Used both to find or create the host GameObject and as the name handed to the Java side in
	/// Init, so the two always match.
	/// </summary>
	public static string gameObjectName = "LoginUtil";
	/// <summary>
	/// Set only by the first Awake; Initialize checks it so that repeated calls add no further
	/// component.
	/// </summary>
	public static BELNERENLoginUtils Instance;

    public static class SingletonHolder
    {
        /// <summary>
        /// The current Unity activity, read once by the static constructor the first time
        /// SingletonHolder is touched.
        /// </summary>
        public static AndroidJavaObject instance_context;
        static SingletonHolder ()
        {
            // The using block disposes only the class handle; the activity reference read from it
            // is kept.
            using (var unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                instance_context = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
            }
        }
    }


	

	#region 构造及初始化方法

	public static void Initialize()
	{
		
		if(Instance == null)
		{
			Debug.Log ("Initialize PriviFenLogin");
			var gameObject = GameObject.Find(gameObjectName);
			if(gameObject == null)
			{
				gameObject = new GameObject(gameObjectName);

			}

			if(gameObject != null)
			{
				gameObject.AddComponent<BELNERENLoginUtils>();
			}
			
		}
	}

	void Awake()
	{
		// Only the first component initializes and is kept across scene loads; any later one
		// leaves Instance and the Java object unchanged.
		if(Instance == null)
		{
			Instance = this;
			Init();
			//确保切换场景的时候不被销毁！！
			DontDestroyOnLoad(this.gameObject);
		}
	}


	/// <summary>
	/// Null until Init runs, and every request method dereferences it, so requests must come after
	/// Initialize.
	/// </summary>
	private AndroidJavaObject _AndroidObject;


	public void Init()
	{
		Debug.Log ("BELNERENLoginUtils.Init()");
		// All later calls are static calls on this object's class.
		_AndroidObject = new AndroidJavaObject("com.privifen.Login.BELNERENLoginUtils");
		_AndroidObject.CallStatic("unityInit", SingletonHolder.instance_context,gameObjectName);
	}

	#endregion

	#region 公用方法

	/// <summary>
	/// 判断platform是否已登陆
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public bool HasLogin(int platformType)
	{
		return _AndroidObject.CallStatic<bool>("isLogin",platformType);
	}

	/// <summary>
	/// 对platform进行登陆操作
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public void Login (int platformType) {
		Debug.Log ("lllogin"+platformType);
        // Unlike the other requests, login also needs the activity; its outcome comes back through
        // loginSuccuessCallBack or loginFailCallBack.
        _AndroidObject.CallStatic ("loginIn", SingletonHolder.instance_context,platformType);
	}

	/// <summary>
	/// 登出方法
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public void Logout(int platformType)
	{
		Debug.Log("BELNERENLoginUtils.Logout:"+platformType);
		_AndroidObject.CallStatic("loginOut",platformType);
	}

	/// <summary>
	/// 获取platform的token
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public string GetToken(int platformType)
	{
		return _AndroidObject.CallStatic<string>("getToken",platformType);
	}

	/// <summary>
	/// 刷新公共token
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public void RefreshAccessToken(int platformType)
	{
		_AndroidObject.CallStatic("refreshAccessToken",platformType);
	}

	/// <summary>
	/// 获取用户信息
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public void GetUserInfo(int platformType) {
		Debug.Log ("GeeetUserInfo:" + platformType);
		_AndroidObject.CallStatic("reqMeInfo", platformType);
	}

	/// <summary>
	/// 获取用户好友列表
	/// </summary>
	/// <param name="platformType">平台类型 （Platform）</param>
	public void GetMyFriends(int platformType) {
		_AndroidObject.CallStatic("reqMeFriends", platformType);
	}

	/// <summary>
	/// 登陆成功回调
	/// </summary>
	/// <param name="msg">信息.</param>
	public void loginSuccuessCallBack(string msg)
	{
		Debug.Log("loginSuccuessCallBack"+msg);
		// Called without a null check, so loginCallBack must be assigned before a login succeeds.
		loginCallBack(msg);
	}

	/// <summary>
	/// 登陆失败回调
	/// </summary>
	/// <param name="msg">信息 .</param>
	public void loginFailCallBack(string msg)
	{
		Debug.Log("loginFailCallBack"+msg);
		// Login failures and user-info failures share this handler; when it is unassigned they are
		// only logged.
		if(onApiError != null)
			onApiError(msg);
	}

	#endregion

	#region 功能

	/// <summary>
	/// 获取userinfo成功回调
	/// </summary>
	/// <param name="msg">信息.</param>
	public void getUserInfoSuccuessCallBack(string msg)
	{
		Debug.Log("getUserInfoSuccuessCallBack"+msg);
		getUserInfoCallBack(msg);
	}

	/// <summary>
	/// 获取userinfo失败回调
	/// </summary>
	/// <param name="msg">信息.</param>
	public void getUserInfoFailCallBack(string msg)
	{
		Debug.Log("getUserInfoFailCallBack"+msg);
		if(onApiError != null)
			onApiError(msg);
	}

	/// <summary>
	/// 获取好友列表成功回调
	/// </summary>
	/// <param name="msg">信息.</param>
	public void getMyFriendsSuccessCallBack(string msg) {
		Debug.Log ("getMyFriendsSuccessCallBack:" + msg);
		// Success and failure both go to getMyFriends, and the bool tells them apart: true here,
		// false in getMyFriendsFailCallBack.
		getMyFriends(msg,true);
	}

	/// <summary>
	/// 获取好友列表失败回调
	/// </summary>
	/// <param name="msg">信息.</param>
	public void getMyFriendsFailCallBack(string msg)
	{
		Debug.Log("getMyFriendsFailCallBack"+msg);
		getMyFriends(msg,false);
	}

	#endregion



	/// <summary>
	/// Callers set these fields; only onApiError is checked for null before use.
	/// </summary>
	public Action<string> loginCallBack;
	public Action<string> getUserInfoCallBack;
	public Action<string,bool> getMyFriends;
	public Action<string> onApiError;
}
