using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIBETRO.Engine;
using UnityEngine;

/// <summary>
/// A new start of the player for a scene test: a data folder, a copy of stubs/StreamingAssets
/// and of the stand-in patch server in a temporary folder, reached through file:// URLs, and the
/// launch scene as the example builds it. Restart starts the player again on the same folders.
/// </summary>
public class LaunchWorld
{
    public const string GameLauncherBundle = "assets/fblobby/gamelauncher.prefab.bd";
    public const string FontBundle = "assets/fbshare/res/font/helvetica53extended.ttf.bd";
    static LaunchScene s_Last;

    public readonly string Data;
    public readonly string StreamingAssets;
    public readonly string Server;
    public readonly List<string> Log = new List<string>();
    public LaunchScene Scene;

    public LaunchWorld()
    {
        string root = Directory.CreateTempSubdirectory("launch").FullName;
        Data = root + "/data";
        StreamingAssets = root + "/StreamingAssets";
        Server = root + "/server";
        string stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));
        Copy(stubs + "/StreamingAssets", StreamingAssets);
        Copy(stubs + "/patch-server", Server);
        File.WriteAllText(StreamingAssets + "/build_config.txt",
            "version_url=file://" + Server + "/get_version\nversion_backup_url=file://" + Server + "/get_version\nOPEN_LOG=0\n");
        SetVersion(14063, 14064);
        CClientVersion.g_VersionInfo = "14063";
    }

    static void Copy(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = to + file.Substring(from.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }

    public void SetVersion(int minVer, int maxVer)
    {
        File.WriteAllText(Server + "/get_version",
            "{\"min_ver\": " + minVer + ", \"max_ver\": " + maxVer + ", \"resource_url\": \"file://" + Server + "/\"}");
    }

    public string RemoteFile(string name)
    {
        return Server + "/14064/win32/" + name;
    }

    /// <summary>Starts the player, answering the boxes in turn (Cancel once they run out).</summary>
    public string Start(params bool[] answers)
    {
        if (s_Last != null)
        {
            UnityEngine.Object.Destroy(s_Last.SplashRoot);
            UnityEngine.Object.Destroy(s_Last.LaunchRoot);
            UnityEngine.Object.Destroy(GameObject.Find(LaunchScene.GameLauncherInstanceName));
        }
        // A new process: fresh singletons on this data folder.
        Application.persistentDataPath = Data;
        foreach (var type in new[] { typeof(PatchMgr), typeof(Launcher) })
        {
            type.GetField("s_Inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(type, true));
        }
        Scene = s_Last = LaunchScene.Build(Data, StreamingAssets);
        var queue = new Queue<bool>(answers);
        return Scene.Run(box => queue.Count > 0 && queue.Dequeue(), Log.Add, 1500);
    }

    public string Text(string key)
    {
        return LocalStringInternal.GetString(key);
    }

    public string[] Boxes
    {
        get { return Log.Where(line => line.StartsWith("box: ")).Select(line => line.Substring(5)).ToArray(); }
    }
}
