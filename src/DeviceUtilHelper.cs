/*
 * Lazily created singleton that answers device and app queries by calling static methods of an
 * Android Java class. Calls that need a context receive the current Unity activity. That activity
 * is fetched once, the first time SingletonHolder is touched, and reused afterwards. The channel
 * getters return "0" without a native call, and the location is cached after its first successful
 * lookup.
 */
using UnityEngine;

public class DeviceUtilHelper
{
    AndroidJavaObject _AndroidObject;
    private static DeviceUtilHelper _instance = null;
    /// <summary>
    /// Created on first access; constructing it creates the Java object, so the first access needs
    /// Android Java interop to be available.
    /// </summary>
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
        // The methods below use CallStatic, which calls static Java methods on this object's
        // class.
        _AndroidObject = new AndroidJavaObject("com.lorleren.fbutil.MainActivity");

    }

    public static class SingletonHolder
    {
        public static AndroidJavaObject instance_context;

        /// <summary>
        /// Runs once, before instance_context is first read. The using block disposes the
        /// UnityPlayer class wrapper, but the activity reference it returned is kept.
        /// </summary>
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
        return _AndroidObject.CallStatic<string>("getMCC", SingletonHolder.instance_context);
	}

	public string GetMNC()
	{
        return _AndroidObject.CallStatic<string>("getMNC", SingletonHolder.instance_context);
	}

	public string GetSystemLanguage()
	{
        return _AndroidObject.CallStatic<string>("getSystemLanguage");
	}
	public string GetSystemCountry()
	{
        return _AndroidObject.CallStatic<string>("getCountry");
	}

	public string GetSystemModel()
	{
        return _AndroidObject.CallStatic<string>("getSystemModel");
	}

	public string GetAppInstallTime()
	{
        return _AndroidObject.CallStatic<string>("getAppInstallTime", SingletonHolder.instance_context);
	}

	public string GetDeviceBrand()
	{
        return _AndroidObject.CallStatic<string>("getDeviceBrand");
	}

	/// <summary>
	/// The native answer is passed back as a string, not parsed into a bool.
	/// </summary>
	public string IsX86()
	{
        return _AndroidObject.CallStatic<string>("isX86");
	}


	public string GetOsVersion()
	{
        return _AndroidObject.CallStatic<string>("getOsVersion");
	}

	public string GetAndroidID()
	{
        return _AndroidObject.CallStatic<string>("getAndroidID", SingletonHolder.instance_context);
	}

    public string GetChannel()
    {
        return "0";
    }

    public string GetChildChannel()
    {
        return "0";
    }

	public string GetGPChannel()
	{
		return "0";
	}

	private string adid = "null";
	public string GetAdvertisingID()
	{
		return adid;
	}

    public string CheckFirstIn()
    {
        return _AndroidObject.CallStatic<string>("checkFirstIn", SingletonHolder.instance_context);
    }

    public string GetNetWorkType()
    {
        // The native call returns an int, which is turned into text, for example 1 becomes "1".
        return _AndroidObject.CallStatic<int>("getNetworkState", SingletonHolder.instance_context).ToString();
    }

	/// <summary>
	/// Static, so the cache is shared by the whole process. A null from the native call leaves it
	/// empty, and the next call asks again.
	/// </summary>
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
