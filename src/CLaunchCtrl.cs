//----------------------------------
// 通用启动界面
//-------------------------------
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PRIBETRO.Engine;

public class CLaunchCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened
    /// controller.
    /// </summary>
    public static CLaunchCtrl Inst = null;

    public const string JF_GAMEID = "JF_GAMEID";
    public const string JF_OPEN_LOG_URL = "JF_OPEN_LOG_URL";
    public const string JF_PAY_LOG_URL = "JF_PAY_LOG_URL";
    public const string JF_LOG_KEY = "JF_LOG_KEY";
    public const string SHARE_WEIXIN_API = "SHARE_WEIXIN_API";
    public const string SHARE_QQ_API = "SHARE_QQ_API";
    public const string MODE_HAS_MANAGER = "FEATURE_HAS_MANAGER";
    public const string MODE_HAS_SWITCH_ACCOUNT = "FEATURE_HAS_SWITCH_ACCOUNT";
    [SerializeField]
    private RawImage m_weldalor;
    [SerializeField]
    private RawImage m_dravoro;
    [SerializeField]
    private RawImage m_dravoro_2;
    /// <summary>
    /// Starts at zero alpha and is faded in, held, then faded out by DoLaunchAni.
    /// </summary>
    [SerializeField]
    private RawImage m_teamsport;
    [SerializeField]
    private CLaunchPatchWnd m_LaunchWnd;
    [SerializeField]
    private CLaunchProgressBar m_LaunchProgressBar;
    [SerializeField]
    private GameObject m_logoImg;

    /// <summary>
    /// Holds the running font load; LoadDefaultFont sets it back to null when the load ends, and
    /// DoLaunchAni waits on it only while it is non-null.
    /// </summary>
    Coroutine m_LoadFontCoroutine = null;
    /// <summary>
    /// Holds the bundle request while LoadFromBundle runs and is cleared afterwards.
    /// </summary>
    WWW m_WWW;
    /// <summary>
    /// When false, DoLaunchAni skips the logo fade and goes straight to the font wait.
    /// </summary>
    bool isShowLogo = true;
    public bool isLog = true;

    void Awake()
    {
        Inst = this;

        if (m_dravoro != null)
        {
            if (m_dravoro.gameObject.activeSelf)
            {
                m_dravoro.gameObject.SetActive(false);
            }
        }
        // The patch window and progress bar stay hidden until DoLaunchAni has finished the logo
        // and the font load.
        m_LaunchWnd.gameObject.SetActive(false);
        m_LaunchProgressBar.gameObject.SetActive(false);

        Debug.Log("LaunchDebug 1");

        PatchMgr.Inst.StartGameTime = System.DateTime.Now;

        SdkLauncher.Instance.Init();
    }

    void OnDestroy()
    {
        Inst = null;
    }

    void OnEnable()
    {
        Debug.Log("LaunchDebug OnEnable");
        // Each time the object is enabled, the colors are reset and both coroutines start again.
        StartSplash();
    }

    void OnDisable()
    {
        Debug.Log("LaunchDebug OnDisable");
    }
    //使界面回复和退出时的状态
    private void StartSplash()
    {
        ResetColor();
        // The fades change alpha by 0.04 per frame, so at 30 frames per second a full fade takes
        // 25 frames, about 0.83 seconds.
        Application.targetFrameRate = 30;

        // StartCoroutine runs DoLaunchAni at once up to its first yield, which is inside the logo
        // fade. Its check of m_LoadFontCoroutine comes after the fade, so it sees the handle
        // assigned on the next line.
        StartCoroutine(DoLaunchAni());

        m_LoadFontCoroutine = StartCoroutine(LoadDefaultFont("assets/fbshare/res/font/helvetica53extended.ttf", OnLoadFontFinish));
    }
    private void ResetColor()//初始界面颜色
    {
        Color color = this.m_weldalor.color;
        color.a = 1;
        this.m_weldalor.color = color;

        color = this.m_dravoro.color;
        color.a = 1;
        this.m_dravoro.color = color;
        // m_dravoro_2 takes m_dravoro's whole color, not only its alpha.
        this.m_dravoro_2.color = color;

        color = this.m_teamsport.color;
        // The logo image starts invisible so the fade-in begins from zero.
        color.a = 0;
        this.m_teamsport.color = color;

    }

    private void OnLoadFontFinish(Font font)
    {
        // Called only when the bundle and the font both loaded; otherwise the patch window is
        // never given a font.
        m_LaunchWnd.Init(font);
    }

    IEnumerator DoLaunchAni()
    {
        //显示初始logo
        if (isShowLogo)
        {
            Debug.Log("LaunchDebug DoLaunchAni 1");

            //显示logo
            if (m_logoImg != null && !m_logoImg.activeSelf)
            {
                m_logoImg.SetActive(true);
            }
            m_weldalor.gameObject.SetActive(false);
            m_teamsport.gameObject.SetActive(true);
            var color = m_teamsport.color;
            color.a = 0;
            // Alpha is assigned before each increment, so the last value shown inside the loop is
            // about 0.96. The assignment after the loop makes it exactly 1.
            while (color.a < 1)
            {
                m_teamsport.color = color;
                color.a += 0.04f;
                yield return null;
            }

            color.a = 1;
            m_teamsport.color = color;

            // Holds the fully visible logo for one second of scaled time.
            yield return new WaitForSeconds(1);

            // Stops once alpha falls to 0.1 or below, about 23 frames down from 1. The image is
            // then deactivated rather than faded to zero.
            while (color.a > 0.1f)
            {
                m_teamsport.color = color;
                color.a -= 0.04f;
                yield return null;
            }

            //隐藏logo
            m_teamsport.gameObject.SetActive(false);
            if (m_logoImg != null && m_logoImg.activeSelf)
            {
                m_logoImg.SetActive(false);
            }
        }

        // Waits for a font load still in progress; a finished load has already nulled the field
        // and is not waited on.
        if (m_LoadFontCoroutine != null)
            yield return m_LoadFontCoroutine;

        m_LaunchWnd.gameObject.SetActive(true);
        m_LaunchProgressBar.gameObject.SetActive(true);
        // StartLaunch runs only after the window is active and, if the font loaded, after it has
        // the font.
        m_LaunchWnd.StartLaunch();
        Debug.Log("LaunchDebug DoLaunchAni 3");

    }

    public IEnumerator LoadDefaultFont(string path, Action<Font> OnLoadFinish)
    {
        // The same lower-cased path is used both to build the file URL and as the asset name
        // inside the bundle.
        path = path.ToLower();
        yield return StartCoroutine(LoadFromBundle(path, OnLoadFinish));

        m_LoadFontCoroutine = null;
    }

    public IEnumerator LoadFromResource(string path, Action<Font> OnLoadFinish)
    {
        yield return null;
    }
    public IEnumerator LoadFromBundle(string path, Action<Font> OnLoadFinish)
    {
        string basePath = Application.streamingAssetsPath;
        // For example, "assets/fbshare/res/font/helvetica53extended.ttf" becomes the streaming
        // assets path plus "/assets/fbshare/res/font/helvetica53extended.ttf.bd", with WWW_PREFIX
        // in front.
        m_WWW = new WWW(PluginCommonInfo.WWW_PREFIX + basePath + "/" + path + ".bd");
        yield return m_WWW;

        yield return null;
        AssetBundle bundle = PatchMgr.AssetBundleFromWWW(m_WWW);

        // If no bundle comes back, the callback is not invoked.
        if (bundle != null)
        {
            Font font = bundle.LoadAsset<Font>(path);
            if (font != null)
            {
                OnLoadFinish(font);
            }
            // Unload(false) releases the bundle but keeps already loaded assets, so the font
            // passed to the callback stays usable.
            bundle.Unload(false);
        }

        m_WWW = null;
    }

    public void OnFinishInit(int code, String msg)
    {
        try
        {
        }
        catch (Exception)
        {
        }
    }
} //@class CLaunchCtrl
