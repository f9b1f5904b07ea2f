/*
 * The host's part of the launch scene, in place of the engine: builds in code the objects that the
 * scene holds (the CSplash root and the inactive launch root with CLaunchCtrl, its images and logo,
 * the launch window with its text, message box and progress bar), sets their serialized fields as
 * the engine would, then runs frames.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using CYTEVO.Engine;

/// <summary>
/// Build makes and wires the objects, and Run drives frames over them. The public fields keep the
/// objects Run watches and presses, so Run never looks them up by name.
/// </summary>
public class LaunchScene
{
    /// <summary>
    /// Run ends with "launched" in the first frame after which GameObject.Find returns an object of
    /// this name.
    /// </summary>
    public const string GameLauncherInstanceName = "GameLauncher(Clone)";

    public GameObject SplashRoot;
    public GameObject LaunchRoot;
    public RawImage Logo;
    public CLaunchPatchWnd LaunchWnd;
    public Text PatchMessage;
    public Text ProgressText;
    public GameObject MessageBox;
    public Text BoxMessage;
    public Button OkButton;
    public Button CancelButton;

    /// <summary>
    /// Finds public and non-public instance fields, as the engine fills private serialized fields.
    /// If no field has this name, GetField returns null and the call throws NullReferenceException,
    /// so a wrong name stops Build at once.
    /// </summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T ChildWith<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The Button and the CLaunchButton share one object. The Button is returned so Run can invoke
    /// its onClick, and the message box is later given the CLaunchButton through GetComponent.
    /// </summary>
    static Button LaunchButton(GameObject parent, string name)
    {
        var go = Child(parent, name);
        var button = go.AddComponent<Button>();
        var launchButton = go.AddComponent<CLaunchButton>();
        SetField(launchButton, "m_Text", ChildWith<Text>(go, "Text"));
        SetField(launchButton, "m_Button", button);
        return button;
    }

    public static LaunchScene Build(string dataPath, string streamingAssetsPath)
    {
        // The paths, bundle id and screen size are set before any component exists, so no
        // component added below sees them unset.
        Application.persistentDataPath = dataPath;
        Application.streamingAssetsPath = streamingAssetsPath;
        Application.bundleIdentifier = "com.example.launch";
        Screen.width = 1920;
        Screen.height = 1080;

        var scene = new LaunchScene();
        scene.LaunchRoot = new GameObject("Launch");
        // Left inactive; Build only lists it in the splash's activeWhenDone.
        scene.LaunchRoot.SetActive(false);
        // Only the width is set, matching Screen.width; the other fields of the Rect stay 0.
        scene.LaunchRoot.AddComponent<RectTransform>().rect = new Rect { width = 1920 };
        scene.LaunchRoot.AddComponent<Canvas>();
        var ctrl = scene.LaunchRoot.AddComponent<CLaunchCtrl>();
        SetField(ctrl, "m_weldalor", ChildWith<RawImage>(scene.LaunchRoot, "weldalor"));
        SetField(ctrl, "m_dravoro", ChildWith<RawImage>(scene.LaunchRoot, "dravoro"));
        SetField(ctrl, "m_dravoro_2", ChildWith<RawImage>(scene.LaunchRoot, "dravoro_2"));
        scene.Logo = ChildWith<RawImage>(scene.LaunchRoot, "teamsport");
        SetField(ctrl, "m_teamsport", scene.Logo);
        var logo = Child(scene.LaunchRoot, "logo");
        logo.SetActive(false);
        SetField(ctrl, "m_logoImg", logo);

        var progressBarObject = Child(scene.LaunchRoot, "ProgressBar");
        var progressBar = progressBarObject.AddComponent<CLaunchProgressBar>();
        SetField(progressBar, "m_Mask", ChildWith<Image>(progressBarObject, "Mask"));
        scene.ProgressText = ChildWith<Text>(progressBarObject, "ProgressText");
        SetField(progressBar, "m_ProgressText", scene.ProgressText);
        // The same progress bar is given to the window as m_ProgressBar, so both hold one
        // instance.
        SetField(ctrl, "m_LaunchProgressBar", progressBar);

        var wndObject = Child(scene.LaunchRoot, "LaunchWnd");
        wndObject.AddComponent<RectTransform>();
        scene.LaunchWnd = wndObject.AddComponent<CLaunchPatchWnd>();
        scene.PatchMessage = ChildWith<Text>(wndObject, "PatchMessage");
        scene.MessageBox = Child(wndObject, "MessageBox");
        // Run polls activeSelf each frame to tell when a box is shown.
        scene.MessageBox.SetActive(false);
        var box = scene.MessageBox.AddComponent<CLaunchMessageBox>();
        scene.BoxMessage = ChildWith<Text>(scene.MessageBox, "Message");
        SetField(box, "m_MessageText", scene.BoxMessage);
        SetField(box, "m_TitleText", ChildWith<Text>(scene.MessageBox, "Title"));
        scene.OkButton = LaunchButton(scene.MessageBox, "OK");
        scene.CancelButton = LaunchButton(scene.MessageBox, "Cancel");
        SetField(box, "m_OkButton", scene.OkButton.GetComponent<CLaunchButton>());
        SetField(box, "m_CancelButton", scene.CancelButton.GetComponent<CLaunchButton>());
        SetField(scene.LaunchWnd, "m_PatchMessageText", scene.PatchMessage);
        SetField(scene.LaunchWnd, "m_MessageBox", box);
        SetField(scene.LaunchWnd, "m_ProgressBar", progressBar);
        SetField(scene.LaunchWnd, "m_Root", scene.LaunchRoot);
        // Read from languageInternal.csv beside the program; if that file is missing,
        // File.ReadAllText throws and Build fails before any frame runs.
        scene.LaunchWnd.languageInternal = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "languageInternal.csv")));
        SetField(ctrl, "m_LaunchWnd", scene.LaunchWnd);

        scene.SplashRoot = new GameObject("Splash");
        var splash = scene.SplashRoot.AddComponent<CSplash>();
        splash.activeWhenDone = new[] { scene.LaunchRoot };
        splash.deactiveWhenDone = new GameObject[0];
        return scene;
    }

    /// <summary>
    /// Runs frames, printing each change of the patch message and the progress and each box shown,
    /// and presses OK on a box when answer says yes, else Cancel. Ends with "quit" on
    /// Application.quitting, "launched" once the GameLauncher instance is in the scene, or
    /// "timeout" after maxFrames.
    /// </summary>
    public string Run(Func<string, bool> answer, Action<string> print, int maxFrames = int.MaxValue)
    {
        bool quit = false;
        // Set from Application.quitting; the loop tests it before each further frame.
        Action onQuit = () => quit = true;
        // Empty texts, such as a cleared message, are not printed, while progress text is printed
        // on every change, empty or not.
        Action<string> onMessage = text => { if (!string.IsNullOrEmpty(text)) print("message: " + text); };
        Action<string> onProgress = text => print("progress: " + text);
        Application.quitting += onQuit;
        PatchMessage.textChanged += onMessage;
        ProgressText.textChanged += onProgress;
        try
        {
            // With maxFrames 0 no frame runs and Run returns "timeout". With the default
            // int.MaxValue, the loop in practice ends only by quit, launch or an exception.
            for (int frame = 0; frame < maxFrames && !quit; frame++)
            {
                Application.RunFrame();
                // Tested before the box, so a frame that both launches and shows a box returns
                // "launched" without asking for an answer.
                if (GameObject.Find(GameLauncherInstanceName) != null)
                {
                    return "launched";
                }
                // The box is answered once per frame while it stays active; if a press does not
                // hide it, answer is asked again next frame.
                if (MessageBox.activeSelf)
                {
                    print("box: " + BoxMessage.text);
                    (answer(BoxMessage.text) ? OkButton : CancelButton).onClick.Invoke();
                }
            }
        }
        finally
        {
            // In finally, so the handlers are removed on every exit, return and exceptions
            // included; a second Run on the same scene then prints each change once.
            Application.quitting -= onQuit;
            PatchMessage.textChanged -= onMessage;
            ProgressText.textChanged -= onProgress;
        }
        return quit ? "quit" : "timeout";
    }
}
