using UnityEngine;

public class DeviceUtilHelper
{
    AndroidJavaObject _AndroidObject;
    private static DeviceUtilHelper _instance = null;
    public static DeviceUtilHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DeviceUtilHelper();
            }
            return _instance;
        }
    }

    private DeviceUtilHelper()
    {
        _AndroidObject = new AndroidJavaObject("com.lorleren.fbutil.MainActivity");

    }

    public static class SingletonHolder
    {
        public static AndroidJavaObject instance_context;

        static SingletonHolder()
        {
            //context
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                instance_context = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }

	public string GetMCC()
	{
		string mcc = string.Empty;

        mcc = _AndroidObject.CallStatic<string>("getMCC", SingletonHolder.instance_context);
        return mcc;
	}

	public string GetMNC()
	{
		string mnc = string.Empty;

        mnc = _AndroidObject.CallStatic<string>("getMNC", SingletonHolder.instance_context);
        return mnc;
	}

	public string GetSystemLanguage()
	{
		string systemLanguage = string.Empty;


        systemLanguage = _AndroidObject.CallStatic<string>("getSystemLanguage");

        return systemLanguage;
	}
	public string GetSystemCountry()
	{
		string systemCountry = string.Empty;

        systemCountry = _AndroidObject.CallStatic<string>("getCountry");

        return systemCountry;
	}

	public string GetSystemModel()
	{
		string systemDeviceModel = string.Empty;

        systemDeviceModel = _AndroidObject.CallStatic<string>("getSystemModel");

        return systemDeviceModel;
	}

	public string GetAppInstallTime()
	{
		string appInstallTime = string.Empty;

        appInstallTime = _AndroidObject.CallStatic<string>("getAppInstallTime", SingletonHolder.instance_context);

        return appInstallTime;
	}

	public string GetDeviceBrand()
	{
		string appInstallTime = string.Empty;

        appInstallTime = _AndroidObject.CallStatic<string>("getDeviceBrand");

        return appInstallTime;
	}

	public string IsX86()
	{
		string appInstallTime = string.Empty;

        appInstallTime = _AndroidObject.CallStatic<string>("isX86");

        return appInstallTime;
	}


	public string GetOsVersion()
	{
		string appInstallTime = string.Empty;

        appInstallTime = _AndroidObject.CallStatic<string>("getOsVersion");

        return appInstallTime;
	}

	public string GetAndroidID()
	{
		string androidID = string.Empty;

        androidID = _AndroidObject.CallStatic<string>("getAndroidID", SingletonHolder.instance_context);

        return androidID;
	}

    public string GetChannel()
    {
        string channelString = string.Empty;
		channelString = "0";
        return channelString;
    }

    public string GetChildChannel()
    {
        string channelDetailString = string.Empty;
		channelDetailString = "0";
        return channelDetailString;
    }

	public string GetGPChannel()
	{
		string gp_channel = string.Empty;
		gp_channel = "0";
		return gp_channel;
	}

	private string adid = "null";
	public string GetAdvertisingID()
	{
		return adid;
	}

    public string CheckFirstIn()
    {
        string first_in = string.Empty;

        first_in = _AndroidObject.CallStatic<string>("checkFirstIn", SingletonHolder.instance_context);

        return first_in;
    }

    public string GetNetWorkType()
    {
        int network_type = -1;

        network_type = _AndroidObject.CallStatic<int>("getNetworkState", SingletonHolder.instance_context);

        return network_type.ToString(); 
    }

	private static string locationCache = null;
	public string GetLocation()
	{
		if (locationCache == null)
		{
			locationCache = _AndroidObject.CallStatic<string>("GetLocationArea", SingletonHolder.instance_context);
		}
		return locationCache;
	}

} // End Class DeviceUtilHelper
