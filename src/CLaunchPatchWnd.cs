/*
 * Drives the startup screen in two phases, patching and then launching, and mirrors each phase's
 * progress onto a status text and a progress bar. StartLaunch waits for the build config, then
 * CheckPatch starts PatchMgr and polls its Status once per frame until it reports Done. A
 * successful patch hands over to LaunchGame, which polls Launcher in the same way. Each failure
 * shows the message box with two callbacks, usually retry through CheckPatch or quit. When a
 * reinstall is needed, a package URL is fetched and opened in its place. Init(font) should run
 * before StartLaunch, because the patch and launch steps write to the text and bar that Init sets
 * up.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using PRIBETRO.Engine;
using OutGame;

using LitJson;

public class CLaunchPatchWnd: MonoBehaviour
{
    [SerializeField]
    Text m_PatchMessageText;

    [SerializeField]
    CLaunchMessageBox m_MessageBox;

    [SerializeField]
    CLaunchProgressBar m_ProgressBar;

    [SerializeField]
    GameObject m_Root;

    const string Key_AppStoreReviewed = "AppStoreReviewed";

    /// <summary>
    /// Text table handed to LocalStringInternal.Init in Start; every message this window shows is
    /// looked up from it by key.
    /// </summary>
    public TextAsset languageInternal;

    /// <summary>
    /// Awake runs before Start, so the current language is already TWN when Start loads the table.
    /// </summary>
    void Awake()
    {
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.TWN;
    }

    // Use this for initialization
    void Start()
    {
        LocalStringInternal.Init(languageInternal);
    }

    /// <summary>
    /// Scales the window to fit screens wider than 16:9; if the RectTransform or canvas is missing,
    /// the existing scale is left untouched.
    /// </summary>
    void OnEnable()
    {
        RectTransform rectTrans = GetComponent<RectTransform>();
        Canvas canvas = GetComponentInParent<Canvas>();

        if (rectTrans == null || canvas == null)
        {
            return;
        }

        RectTransform canvasRectTrans = canvas.GetComponent<RectTransform>();

        if (canvasRectTrans == null)
        {
            return;
        }

        // Example: a 2340x1080 screen has a ratio of about 2.17, which is above 1.7778, so the
        // scale becomes canvas width / 1280 (a canvas 1560 wide gives 1.21875); at 16:9 or
        // narrower the scale stays 1.
        float MinRatio = 1.7777778f;
        float curRatio = Screen.width * 1.0f / Screen.height;
        float scaleFactor = 1;

        if (curRatio > MinRatio)
        {
            scaleFactor = canvasRectTrans.rect.width / 1280f;
        }

        rectTrans.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }

    /// <summary>
    /// Shows the message box for exactly one frame and then hides it again; the single yield is
    /// what lets that frame pass.
    /// </summary>
    IEnumerator ActiveMessageBoxCoroutine()
    {
        m_MessageBox.gameObject.SetActive(true);
        yield return null;
        m_MessageBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// The font is applied only when it is non-null, but the status text is cleared either way, so
    /// Init(null) still resets the message.
    /// </summary>
    public void Init(Font font)
    {
        if (font != null)
        {
            m_PatchMessageText.font = font;

            m_MessageBox.Init(font);

            m_ProgressBar.Init(font);
        }

        m_PatchMessageText.text = string.Empty;
    }

    /// <summary>
    /// Drops the font reference from the text and clears the message box field so nothing further
    /// goes through it.
    /// </summary>
    void OnDestroy()
    {
        if (m_PatchMessageText != null)
        {
            m_PatchMessageText.font = null;
        }
        m_MessageBox = null;
    }

    #region Launch

    /// <summary>
    /// If no persistent data path is available, no patch is attempted, and both buttons of the box
    /// quit the app.
    /// </summary>
    public void StartLaunch()
    {
        if (string.IsNullOrEmpty(Application.persistentDataPath))
        {
            ShowMessageBox(LocalStringInternal.GetString("LaunchText1"), Quit, Quit);
            return;
        }

        StartCoroutine(StartLaunchCoroutine());
    }

    /// <summary>
    /// The build config has to be loaded before OPEN_LOG can be read; logging is on only when the
    /// value is exactly "1".
    /// </summary>
    IEnumerator StartLaunchCoroutine()
    {

        yield return StartCoroutine(PatchMgr.Inst.LoadBuildConfig());

        Debug.logger.logEnabled = PatchMgr.Inst.GetBuildConfig("OPEN_LOG") == "1";

        CheckPatch();

        yield break;
    }

    /// <summary>
    /// Polls PatchMgr state once per frame and turns each status into a message and a bar position,
    /// then reacts to the final Result.
    /// </summary>
    IEnumerator CheckPatchCoroutine()
    {
        Debug.Log("fbpatch_gVersionInfo:" + CClientVersion.g_VersionInfo);
        if (CClientVersion.g_VersionInfo == "DevelopmentBuild")
        {
            // 走Alpha 渠道直接 返回
            LaunchGame();
            yield break;
        }

        // StartUp runs as its own coroutine and is not awaited; this loop watches its Status
        // instead.
        StartCoroutine(PatchMgr.Inst.StartUp(this));

        // Set once the download confirmation has been shown, so that a final success fills the bar
        // to 1 only when a download was offered and otherwise leaves it at 0.
        bool patched = false;

        while (true)
        {
            if (PatchMgr.Inst.Status == EnumPatchStatus.Done)
            {
                break;
            }

            switch (PatchMgr.Inst.Status)
            {
                case EnumPatchStatus.CheckVersion:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText2"));
                        SetProgress(0);
                    }
                    break;

                case EnumPatchStatus.CheckPatchList:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText3"));
                        SetProgress(0);
                    }
                    break;

                case EnumPatchStatus.ConfirmDownloadPatch:
                    {
                        // Sizes under 1048576 bytes (1 MiB) are shown in KB and larger ones in MB,
                        // each with one decimal: 524288 bytes gives "512.0" and 3145728 gives
                        // "3.0".
                        if (PatchMgr.Inst.NeedDownloadSize < 1048576)
                        {
                            ShowMessageBox(string.Format(LocalStringInternal.GetString("LaunchText4"), (PatchMgr.Inst.NeedDownloadSize / 1024.0f).ToString("0.0")), PatchMgr.Inst.ConfirmDownloadPatch, Quit);
                        }
                        else
                        {
                            ShowMessageBox(string.Format(LocalStringInternal.GetString("LaunchText5"), (PatchMgr.Inst.NeedDownloadSize / 1024.0f / 1024.0f).ToString("0.0")), PatchMgr.Inst.ConfirmDownloadPatch, Quit);
                        }
                        // The OK button calls PatchMgr.ConfirmDownloadPatch and Cancel quits; the
                        // inner wait keeps this case from showing the box again on every frame
                        // while the status is unchanged.
                        patched = true;

                        SetProgress(0.1f);
                        while (PatchMgr.Inst.Status == EnumPatchStatus.ConfirmDownloadPatch)
                        {
                            yield return null;
                        }
                    }
                    break;

                case EnumPatchStatus.DownloadPatch:
                    {
                        // A zero or negative total counts as fully done, which avoids dividing by
                        // zero.
                        float progress = (PatchMgr.Inst.NeedDownloadSize <= 0) ? 1 : (PatchMgr.Inst.DownloadedSize * 1.0f / PatchMgr.Inst.NeedDownloadSize);
                        // The unit is chosen from the total size, so both numbers in the message
                        // share one unit.
                        if (PatchMgr.Inst.NeedDownloadSize < 1048576)
                        {
                            SetPatchMessage(string.Format(LocalStringInternal.GetString("LaunchText6"), (PatchMgr.Inst.DownloadedSize / 1024.0f).ToString("0.0"), (PatchMgr.Inst.NeedDownloadSize / 1024.0f).ToString("0.0")));
                        }
                        else
                        {
                            SetPatchMessage(string.Format(LocalStringInternal.GetString("LaunchText7"), (PatchMgr.Inst.DownloadedSize / 1024.0f / 1024.0f).ToString("0.0"), (PatchMgr.Inst.NeedDownloadSize / 1024.0f / 1024.0f).ToString("0.0")));
                        }

                        // The bar covers 0.1 to 1.0 during the download: 2 MB of 4 MB gives 0.5,
                        // which maps to 0.55, shown as 55%.
                        SetProgress(0.1f + progress * 0.9f);
                    }
                    break;
                    
                case EnumPatchStatus.CheckOBB:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText32"));
                        SetProgress(0);
                    }
                    break;
                    
                case EnumPatchStatus.ExtractorOBB:
                    {
                        // Same mapping as the download, but counted in extracted items; a zero
                        // total counts as complete.
                        float progress = (PatchMgr.Inst.ExtratoringDetailNum <= 0) ? 1 : (PatchMgr.Inst.HasExtratoringDetailNum * 1.0f / PatchMgr.Inst.ExtratoringDetailNum);
                        SetPatchMessage(string.Format( LocalStringInternal.GetString("LaunchText33"), PatchMgr.Inst.HasExtratoringDetailNum, PatchMgr.Inst.ExtratoringDetailNum));
                        SetProgress(0.1f + progress * 0.9f);
                    }
                    break;
                    
                case EnumPatchStatus.DownloadOBB:
                {
                    SetPatchMessage(LocalStringInternal.GetString("LaunchText34"));
                    SetProgress(0);
                }                
                    break;
            }

            yield return null;
        }

        // Every result other than Succeeded, including NeedRelaunch, is timestamped as a failure.
        if (PatchMgr.Inst.Result == EnumPatchResult.Succeeded)
        {
            PatchMgr.Inst.UpdateSuccessTime = DateTime.Now;
        }
        else
        {
            PatchMgr.Inst.UpdateFailTime = DateTime.Now;
        }

        if (PatchMgr.Inst.Status != EnumPatchStatus.Done)
        {
            // 被终止
            ShowMessageBox(LocalStringInternal.GetString("LaunchText8"), CheckPatch, Quit);
        }
        else
        {
            switch (PatchMgr.Inst.Result)
            {
                case EnumPatchResult.Succeeded:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText9"));
                        SetProgress(patched?1:0);
                        LaunchGame();
                    }
                    break;

                case EnumPatchResult.FailedNeedReinstall:
                    {
                        // OK asks for a new package URL, and Cancel quits.
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText10"), TryDownLoadNewVersion, Quit);
                    }
                    break;

                case EnumPatchResult.FailedDownloadRemoteVersion:
                    {
                        // The message depends on whether any network is present; both choices
                        // offer a retry through CheckPatch.
                        if (NativeUtility.GetNetworkInfo() == EnumNetworkType.NONE)
                        {
                            ShowMessageBox(LocalStringInternal.GetString("LaunchText11"), CheckPatch, Quit);
                        }
                        else
                        {
                            ShowMessageBox(LocalStringInternal.GetString("LaunchText12"), CheckPatch, Quit);
                        }
                    }
                    break;

                case EnumPatchResult.FailedDownloadPatchList:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText13"), CheckPatch, Quit);
                    }
                    break;

                case EnumPatchResult.FailedParsePatchList:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText14"), CheckPatch, Quit);
                    }
                    break;

                case EnumPatchResult.FailedDownloadPatch:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText15"), CheckPatch, Quit);
                    }
                    break;

                case EnumPatchResult.FailedUnknown:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText16"), CheckPatch, Quit);
                    }
                    break;

                case EnumPatchResult.FailedSDPermission:
                    {
                        // A storage permission failure and NeedRelaunch give no retry: both
                        // buttons quit.
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText35"), Quit, Quit);
                    }
                    break;
                
                case EnumPatchResult.NeedRelaunch:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText1"), Quit, Quit);
                    }
                    break;
            }
        }

        yield break;
    }

    /// <summary>
    /// Polls Launcher the way CheckPatchCoroutine polls PatchMgr, with fixed bar steps 0.02, 0.12
    /// and 0.15 for the load stages.
    /// </summary>
    IEnumerator LaunchGameCoroutine()
    {
        StartCoroutine(Launcher.Inst.LaunchGameCoroutine());

        while (true)
        {
            if (Launcher.Inst.Status == EnumLauncherStatus.Done)
            {
                break;
            }

            switch (Launcher.Inst.Status)
            {
                case EnumLauncherStatus.LoadGameLauncher:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText17"));
                        SetProgress(0.02f);
                    }
                    break;

                case EnumLauncherStatus.LoadCommon:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText18"));
                        SetProgress(0.12f);
                    }
                    break;

                case EnumLauncherStatus.LoadMain:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText19"));
                        SetProgress(0.15f);
                    }
                    break;

                case EnumLauncherStatus.PreloadResource:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText19"));
                        // Preloading fills the rest of the bar from 0.15 to 1.0: a preload
                        // progress of 0.4 gives 0.15 + 0.34 = 0.49.
                        SetProgress(0.15f + Launcher.Inst.PreloadResourceProgress * 0.85f);
                    }
                    break;
            }

            yield return null;
        }

        if (Launcher.Inst.Status != EnumLauncherStatus.Done)
        {
            // 被终止
            ShowMessageBox(LocalStringInternal.GetString("LaunchText20"), Quit, Quit);
        }
        else
        {
            switch (Launcher.Inst.Result)
            {
                case EnumLauncherResult.Succeeded:
                    {
                        SetPatchMessage(LocalStringInternal.GetString("LaunchText21"));
                        SetProgress(1);

                        // The window root is destroyed before the launcher object is released;
                        // Destroy is deferred to the end of the frame, so the call after it still
                        // runs.
                        Destroy(m_Root);
                        Launcher.Inst.OnLaunchSucceeded();
                    }
                    break;

                case EnumLauncherResult.Failed:
                    {
                        ShowMessageBox(LocalStringInternal.GetString("LaunchText20"), Quit, Quit);
                    }
                    break;
            }
        }
    }

    #endregion Launch

    #region Actions

    /// <summary>
    /// Both callbacks are optional and are passed straight to the box.
    /// </summary>
    public void ShowMessageBox(string msg, Action okAction = null, Action cancelAction = null)
    {
        m_MessageBox.Show(msg, okAction, cancelAction);
    }

    public void CloseMessageBox()
    {
        m_MessageBox.Close();
    }

    /// <summary>
    /// A null or empty text hides the label instead of showing a blank line.
    /// </summary>
    public void SetPatchMessage(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            m_PatchMessageText.gameObject.SetActive(true);
            m_PatchMessageText.text = text;
        }
        else
        {
            m_PatchMessageText.gameObject.SetActive(false);
        }
    }

    public void SetProgress(float progress)
    {
        m_ProgressBar.SetProgress(progress);
    }

    private void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Primary and fallback endpoints; each has its {0} filled with PatchMgr's channel name.
    /// </summary>
    public static string PUBLIC_NEW_VERSION_URL_TEMPLATE = "http://server.example:8080/get_channel_package_url?channel={0}";
    public static string BACKUP_PUBLIC_NEW_VERSION_URL_TEMPLATE = "http://server.example:8080/get_channel_package_url?channel={0}";

    /// <summary>
    /// Handle of the running URL request, so that a repeated OK press restarts the request and two
    /// never run side by side.
    /// </summary>
    Coroutine m_TryDownLoadCoroutine = null;

    private void TryDownLoadNewVersion()
    {
        if (m_TryDownLoadCoroutine != null)
        {
            StopCoroutine(m_TryDownLoadCoroutine);
            m_TryDownLoadCoroutine = null;
        }

        m_TryDownLoadCoroutine = StartCoroutine(TryDownloadNewVersionCoroutine());
    }

    /// <summary>
    /// Tries the primary endpoint and then, only if that fails, the fallback once; the extra yield
    /// after each request waits one frame more before the response is read.
    /// </summary>
    private IEnumerator TryDownloadNewVersionCoroutine()
    {
        string url = string.Format(PUBLIC_NEW_VERSION_URL_TEMPLATE, PatchMgr.Inst.GetChannelName());
        WWW www = new WWW(url);
        yield return www;
        yield return null;

        // A request counts as successful only when there is no error and the body is non-empty.
        bool succeeded = string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text);

        if (!succeeded)
        {
            url = string.Format(BACKUP_PUBLIC_NEW_VERSION_URL_TEMPLATE, PatchMgr.Inst.GetChannelName());
            www = new WWW(url);
            yield return www;
            yield return null;
            succeeded = string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text);
        }

        string packageURL;

        // On success the store or package page opens and the app quits one frame later; otherwise
        // the same reinstall box appears, and its OK button calls this again.
        if (succeeded && ParseNewVersionURL(www.text, out packageURL))
        {
            Application.OpenURL(packageURL);
            yield return null;
            Application.Quit();
        }
        else
        {
            ShowMessageBox(LocalStringInternal.GetString("LaunchText10"), TryDownLoadNewVersion, Quit);
        }

        yield break;
    }

    /// <summary>
    /// Expects a JSON object with a "package_url" member; any exception from parsing or lookup is
    /// logged and turned into false, and url is always assigned, with an empty string on failure.
    /// </summary>
    private bool ParseNewVersionURL(string urlInfo, out string url)
    {
        if (!string.IsNullOrEmpty(urlInfo))
        {
            try
            {
                var ret = JsonMapper.ToObject(urlInfo);

                if (ret != null)
                {
                    url = ret["package_url"].ToString();

                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("error parsing new version url: {0}", e.Message));
            }
        }

        url = string.Empty;

        return false;
    }

    #endregion Actions

    #region Nor

    /// <summary>
    /// Resets the bar and restarts the patch check; the retry buttons use this as their callback.
    /// </summary>
    void CheckPatch()
    {
        SetProgress(0.0f);

        StartCoroutine(CheckPatchCoroutine());
    }

    /// <summary>
    /// Lets PatchMgr clear the game cache if it needs to before loading starts, then resets the bar
    /// for the launch phase.
    /// </summary>
    void LaunchGame()
    {
        Debug.Log("LLaunchGame");
        PatchMgr.Inst.RemoveGameCacheIfNeeded();


        // 启动Game
        SetProgress(0.0f);

        StartCoroutine(LaunchGameCoroutine());
    }


    #endregion Nor
}
