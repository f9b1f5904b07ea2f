/*
 * Connects the game to an Android card-payment SDK through one GameObject that lasts across
 * scenes. Initialize finds or creates a GameObject with a fixed name and adds this component, and
 * Awake keeps the first instance alive across scenes. StartPay stores the goods id and calls the
 * SDK's static StartPayment with that object name. Results come back to PayCompleted or PayCancel
 * on the same object. Those methods raise the static events and clear the stored goods id.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class MyCardPayHelper : MonoBehaviour
{
	private string Currency = "TWD";
	private AndroidJavaClass MyCardSDK;
	private string AuthCode;
	private string FacTradeSeq;
	private string FacServiceId;
	private string CustomerId;
	private string ProductName;
	private string Amount;
	private string Key;
	private bool SandBoxMode;
	private string ItemCode;
	private string PaymentType;
	private string ErrorMsg;
	private string payresult;
	private string paymentConfirmResult;

	private GetAuthCodeResult authcodeOBJ;
	private SDKResult sdkOBJ;
	private int toolbarId;
	private string[] toolbarInfo;
	public static MyCardPayHelper Instance;
	/// <summary>
	/// This name is passed to the SDK as the callback target. It must match the GameObject that
	/// Initialize finds or creates.
	/// </summary>
	static string myCardObjName = "MyCardSdkUtil";

	/// <summary>
	/// Holds the goods id of the payment in progress, from StartPay until a result arrives. Every
	/// result path clears it, so an old id is never reported.
	/// </summary>
	private string tempGoodID;

	public static event System.Action<string, string, string> purchaseCompleteEvent;
	public static event System.Action purchaseCancelled;

	void Awake()
	{
		// Only the first instance registers; later components remain attached but are not the
		// Instance.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static void Initialize()
	{
		if (Instance == null)
		{
			Debug.Log("Initialize MyCardPayHelper");
			GameObject go = GameObject.Find(myCardObjName);
			if (go == null)
			{
				go = new GameObject(myCardObjName);
			}
			if (go != null)
			{
				go.AddComponent<MyCardPayHelper>();
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		//初值回傳工作编号
		FacTradeSeq = "FacTradeSeq";
		//初值回傳分配的ServiceId
		FacServiceId = "FacServiceId";

		//回傳值是[ServiceId]@[Key]，请手动填入
		Key = "Key";

		//初值回传订单名称，50字限制
		ProductName = "ProductName";
		//回传PaymentType 
		PaymentType = "PaymentType";
		//回传ItemCode 
		ItemCode = "ItemCode";
		//初值回传订单的金额
		Amount = "Amount";
		//沙盘模式
		SandBoxMode = false;
		toolbarInfo = new string[2]{ "Test Server", "Real Server" };

		CustomerId = "111111";

		// StartPay uses this handle, so Start must have run before any payment begins.
		MyCardSDK = new AndroidJavaClass("tw.com.mycard.paymentsdk.unity.MyCardSDK");
		if (MyCardSDK == null)
		{
			Debug.LogError("mycard null sdk error");
		}
	}

	public void StartPay(string authCode, string goods_id)
	{
		SandBoxMode = false;
		tempGoodID = goods_id;
		Debug.Log("mycardObj auth:" + (string.IsNullOrEmpty(authCode) ? "" : "***"));
		//调用方法開始
		MyCardSDK.CallStatic("StartPayment", new System.Object[3]{ myCardObjName, SandBoxMode, authCode });
	}

	public void PayCompleted(string result)
	{
		Debug.Log("mycard payCompleted:" + result);
		payresult = result;
		sdkOBJ = JsonConvert.DeserializeObject<SDKResult>(payresult);
		if (sdkOBJ == null)
		{
			Debug.Log("sdkOBJ is Null");
			tempGoodID = null;
			return;
		}
		if (sdkOBJ.ReturnCode == null)
		{
			Debug.Log("sdkOBJ.ReturnCode is Null");
		}
		if (sdkOBJ.ReturnCode == "1")
		{
			Debug.Log("sdkOBJ.ReturnCode = 1");
		}
		else
		{
			Debug.Log(string.Format("sdkOBJ.ReturnCode={0}", sdkOBJ.ReturnCode));
		}
		// Success is reported only when ReturnCode is "1" and PayResult is "3". Any other pair
		// only clears the goods id.
		if (sdkOBJ.ReturnCode.Equals("1") && sdkOBJ.PayResult.Equals("3"))
		{
			// StartPay sets SandBoxMode to false, so after a normal StartPay this value is "2".
			string sandbox = SandBoxMode ? "1" : "2";
			if (purchaseCompleteEvent != null)
			{
				purchaseCompleteEvent.Invoke(payresult, tempGoodID, sandbox);
			}
		}
		tempGoodID = null;
	}

	public void PayCancel(string result)
	{
		Debug.Log("mycard payCancel:" + result);
		if (purchaseCancelled != null)
		{
			purchaseCancelled.Invoke();
		}
		// Records that the last result was a cancellation.
		payresult = "PayCancel";
		tempGoodID = null;
	}
}
