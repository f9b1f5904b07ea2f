/*
 * Runs the whole launch through LaunchWorld, a scene with a local data folder, streaming assets
 * and a file-based server. Each test checks what Start returns ("quit" or "launched"), the message
 * boxes shown (world.Boxes) and the log. Start's arguments answer the boxes in order, true for OK,
 * and J1 shows an unanswered download question counting as cancel. The launch reads static state
 * such as PatchMgr.Inst, CClientVersion.g_VersionInfo and Console.Out, so J5 and J7 put back what
 * they change in finally blocks.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using PRIBETRO.Engine;
using UnityEngine;
using Xunit;

public class LaunchSceneTests
{
    const string GL = LaunchWorld.GameLauncherBundle;
    const string Font = LaunchWorld.FontBundle;

    [Fact]
    public void J1_LaunchScreenShowsTheWindowWithTheBundledFontAndStartsTheLaunch()
    {
        var world = new LaunchWorld();
        Assert.Equal("quit", world.Start());
        var scene = world.Scene;
        // A set StartGameTime shows that the launch itself began, not only the window.
        Assert.NotEqual(DateTime.MinValue, PatchMgr.Inst.StartGameTime);
        // All three labels share one Font object, loaded from the font bundle.
        Assert.Equal("helvetica53extended", scene.PatchMessage.font.name);
        Assert.Same(scene.PatchMessage.font, scene.BoxMessage.font);
        Assert.Same(scene.PatchMessage.font, scene.ProgressText.font);
        // The logo stays hidden and nearly transparent (alpha under 0.2) while the launch window
        // is shown.
        Assert.False(scene.Logo.gameObject.activeSelf);
        Assert.True(scene.Logo.color.a < 0.2f);
        Assert.True(scene.LaunchWnd.gameObject.activeSelf);
        Assert.Contains("message: 正在檢查版本...", world.Log);
        // Cancel on the download question quits.
        Assert.Equal(new[] { string.Format(world.Text("LaunchText4"), "0.1") }, world.Boxes);
    }

    [Fact]
    public void J2_BuildConfigInThePatchFolderComesFirstAndOpensTheLog()
    {
        var world = new LaunchWorld();
        Directory.CreateDirectory(world.Data + "/patch");
        // The lines probe the parser: spaces around a key and its value, a key with nothing after
        // '=' that reads back as an empty string, and a line with no key.
        File.WriteAllText(world.Data + "/patch/build_config.txt",
            "OPEN_LOG=1\n version_url = file://" + world.Server + "/other_version \nempty=\n=orphan\n");
        // min_ver 20000 is above the client's 14063 (the value J7 restores), so the run ends in
        // the same new-version box, LaunchText10, that J5 gets.
        File.WriteAllText(world.Server + "/other_version", "{\"min_ver\": 20000, \"max_ver\": 20000, \"resource_url\": \"\"}");
        Assert.Equal("quit", world.Start());
        // OPEN_LOG=1 leaves Debug.logger enabled.
        Assert.True(Debug.logger.logEnabled);
        Assert.Equal(new[] { world.Text("LaunchText10") }, world.Boxes);
        Assert.Equal(string.Empty, PatchMgr.Inst.GetBuildConfig("empty"));
    }

    [Fact]
    public void J3_FirstStartDownloadsThePatchAndTheNextFindsItUpToDate()
    {
        var world = new LaunchWorld();
        // The true answers OK to the download question, which shows the patch size in megabytes
        // with one decimal (see J3's 1.5 below).
        Assert.Equal("launched", world.Start(true));
        Assert.Equal(new[] { string.Format(world.Text("LaunchText4"), "0.1") }, world.Boxes);
        Assert.Contains("message: " + string.Format(world.Text("LaunchText6"), "0.1", "0.1"), world.Log);
        Assert.Contains("message: " + world.Text("LaunchText9"), world.Log);
        // The patched bundle equals the remote one byte for byte, and version.txt records the
        // server's 14064.
        Assert.Equal(File.ReadAllBytes(world.RemoteFile(GL)), File.ReadAllBytes(world.Data + "/patch/" + GL));
        Assert.Equal("14064", File.ReadAllText(world.Data + "/patch/version.txt"));
        Assert.True(File.Exists(world.Data + "/patch/checksum.asset"));

        world.Log.Clear();
        // With the bundle gone from StreamingAssets, the second run can launch only from the
        // patched copy, and the empty Boxes show that no download question was asked.
        File.Delete(world.StreamingAssets + "/" + GL);
        Assert.Equal("launched", world.Start());
        Assert.Empty(world.Boxes);
    }

    const string Code = "assets/res/code.bytes.bd";

    static void AddCodeBundle(LaunchWorld world, string checksum)
    {
        Directory.CreateDirectory(world.RemoteFile("assets/res"));
        // 1572864 bytes is 1.5 × 1048576, which LaunchText5 shows as "1.5".
        File.WriteAllBytes(world.RemoteFile(Code), new byte[1572864]);
        // The new entry in the remote checksum list carries the size and the given checksum, so
        // the launcher sees a code bundle to fetch.
        var list = JObject.Parse(File.ReadAllText(world.RemoteFile("assets/checksum.asset.bd")));
        ((JArray)list["checksum.asset"]["GlobalData"]).Add(JObject.FromObject(new { filename = Code, filesize = 1572864, checksum1 = checksum }));
        File.WriteAllText(world.RemoteFile("assets/checksum.asset.bd"), list.ToString());
    }

    [Fact]
    public void J3_ChangedCodeBundleOfMegabytesEndsInRelaunch()
    {
        var world = new LaunchWorld();
        // The lowercase hex MD5 of 1572864 zero bytes matches the file AddCodeBundle wrote, so the
        // bundle installs; the second true answers the LaunchText1 box, and the run ends in
        // "quit".
        AddCodeBundle(world, Convert.ToHexString(MD5.HashData(new byte[1572864])).ToLowerInvariant());
        Assert.Equal("quit", world.Start(true, true));
        Assert.Equal(new[] { string.Format(world.Text("LaunchText5"), "1.5"), world.Text("LaunchText1") }, world.Boxes);
        Assert.Equal(1572864, new FileInfo(world.Data + "/patch/" + Code).Length);
    }

    [Fact]
    public void J4_CodeBundleNotMatchingItsChecksumIsNotInstalled()
    {
        var world = new LaunchWorld();
        // "c0de" can't match the MD5, so the LaunchText15 failure box follows, and false cancels
        // it.
        AddCodeBundle(world, "c0de");
        Assert.Equal("quit", world.Start(true, false));
        Assert.Equal(new[] { string.Format(world.Text("LaunchText5"), "1.5"), world.Text("LaunchText15") }, world.Boxes);
        // A bundle that fails its checksum is not left in the patch folder.
        Assert.False(File.Exists(world.Data + "/patch/" + Code));
    }

    [Theory]
    [InlineData("get_version", "LaunchText12", new[] { true, false })]
    [InlineData("14064/win32/assets/checksum.asset.bd", "LaunchText13", new[] { true, false })]
    [InlineData("14064/win32/" + GL, "LaunchText15", new[] { true, true, true, false })]
    public void J4_FailingStepShowsItsBoxRetriesOnOkAndQuitsOnCancel(string missing, string key, bool[] answers)
    {
        var world = new LaunchWorld();
        // With this file gone from the server, the step that reads it fails.
        File.Delete(world.Server + "/" + missing);
        Assert.Equal("quit", world.Start(answers));
        Assert.Equal(answers.Length, world.Boxes.Length);
        Assert.Equal(world.Text(key), world.Boxes[answers.Length - 1]);
        // Worked: two answers check indices 0 and 1, so both boxes are failure boxes; four answers
        // check indices 1 and 3.
        Assert.Equal(world.Text(key), world.Boxes[answers.Length / 2 - 1]);
    }

    [Theory]
    [InlineData("Service Unavailable")]
    [InlineData("{\"max_ver\": 14064}")]
    public void J4_UnreadableVersionReplyShowsTheVersionServerBox(string reply)
    {
        var world = new LaunchWorld();
        // One reply is not JSON at all; the other is JSON without min_ver.
        File.WriteAllText(world.Server + "/get_version", reply);
        Assert.Equal("quit", world.Start());
        Assert.Equal(new[] { world.Text("LaunchText12") }, world.Boxes);
    }

    [Fact]
    public void J5_NewVersionOpensThePackageAddressThenQuits()
    {
        var world = new LaunchWorld();
        world.SetVersion(14064, 14064);
        File.WriteAllText(world.Server + "/package_url", "{\"package_url\": \"https://packages.example/game.apk\"}");
        CLaunchPatchWnd.PUBLIC_NEW_VERSION_URL_TEMPLATE = "file://" + world.Server + "/package_url?channel={0}";
        var output = new StringWriter();
        var stdout = Console.Out;
        // Standard output is captured to catch the "OpenURL:" line, and it is restored in finally
        // so later tests write to the real stream.
        Console.SetOut(output);
        try
        {
            Assert.Equal("quit", world.Start(true));
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Equal(new[] { world.Text("LaunchText10") }, world.Boxes);
        Assert.Contains("OpenURL: https://packages.example/game.apk", output.ToString());
    }

    [Fact]
    public void J6_MainObbIsExtractedIntoThePatchFolder()
    {
        var world = new LaunchWorld();
        Directory.CreateDirectory(world.Data + "/obb");
        using (var zip = ZipFile.Open(world.Data + "/obb/main.1.com.example.launch.obb", ZipArchiveMode.Create))
        {
            // Four entries, two of them directories; each file holds its own entry name, so its
            // content shows where it landed.
            foreach (string name in new[] { "assets/", "assets/res/", "assets/res/a.txt", "assets/b.txt" })
            {
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                {
                    writer.Write(name);
                }
            }
        }
        Assert.Equal("launched", world.Start(true));
        // Both format arguments are 4, the archive's entry count with the directories included.
        Assert.Contains("message: " + string.Format(world.Text("LaunchText33"), 4, 4), world.Log);
        // The leading "assets/" is dropped: assets/res/a.txt lands at patch/res/a.txt.
        Assert.Equal("assets/res/a.txt", File.ReadAllText(world.Data + "/patch/res/a.txt"));
        Assert.Equal("assets/b.txt", File.ReadAllText(world.Data + "/patch/b.txt"));
        Assert.True(File.Exists(world.Data + "/patch/obb.txt"));
    }

    [Fact]
    public void J7_DevelopmentBuildLaunchesFromStreamingAssetsAndRenewsTheGameCache()
    {
        var world = new LaunchWorld();
        // A static value, so it is set back to "14063" in finally.
        CClientVersion.g_VersionInfo = "DevelopmentBuild";
        Directory.CreateDirectory(world.Data + "/GameCache");
        // A GameCache stamped with an older version and holding a stale file.
        File.WriteAllText(world.Data + "/GameCache/version.txt", "14063");
        File.WriteAllText(world.Data + "/GameCache/old.lua", "x");
        try
        {
            Assert.Equal("launched", world.Start());
        }
        finally
        {
            CClientVersion.g_VersionInfo = "14063";
        }
        Assert.Empty(world.Boxes);
        Assert.Contains("message: " + world.Text("LaunchText18"), world.Log);
        // The stale file is gone, and version.txt now holds the build string.
        Assert.False(File.Exists(world.Data + "/GameCache/old.lua"));
        Assert.Equal("DevelopmentBuild", File.ReadAllText(world.Data + "/GameCache/version.txt"));
    }

    [Fact]
    public void J7_MissingGameLauncherBundleShowsTheFailureBox()
    {
        var world = new LaunchWorld();
        // A server range of exactly 14063 leaves nothing to patch, so the launch needs the
        // GameLauncher bundle from StreamingAssets, which is deleted next; LaunchText20 follows.
        world.SetVersion(14063, 14063);
        File.Delete(world.StreamingAssets + "/" + GL);
        Assert.Equal("quit", world.Start());
        Assert.Equal(new[] { world.Text("LaunchText20") }, world.Boxes);
    }

    [Fact]
    public void J17_PatchQueriesAnswerFromThePatchFolder()
    {
        var world = new LaunchWorld();
        // Removing GlobalData[1], the font bundle's entry, makes the font report IsDeleted below.
        var list = JObject.Parse(File.ReadAllText(world.RemoteFile("assets/checksum.asset.bd")));
        ((JArray)list["checksum.asset"]["GlobalData"]).RemoveAt(1);
        File.WriteAllText(world.RemoteFile("assets/checksum.asset.bd"), list.ToString());
        Assert.Equal("launched", world.Start(true));

        var patch = PatchMgr.Inst;
        Assert.Equal(EnumFilePatchStatus.IsPatched, patch.GetFilePatchStatus(GL));
        Assert.Equal(world.Data + "/patch/" + GL, patch.GetBundlePathInLocalPatchedDict(GL));
        Assert.Equal(EnumFilePatchStatus.IsDeleted, patch.GetFilePatchStatus(Font));
        Assert.Null(patch.GetBundlePathInLocalPatchedDict(Font));
        Assert.Equal(EnumFilePatchStatus.NotPatched, patch.GetFilePatchStatus("assets/other.bd"));
        Assert.Equal("14064", patch.GameVersion);

        // A GameData/Version.txt holding "14063" turns NeedCopySyncLoadResource off; removing the
        // file turns it back on.
        Assert.True(patch.NeedCopySyncLoadResource());
        patch.AddFile("GameData/Version.txt", "14063");
        Assert.False(patch.NeedCopySyncLoadResource());
        patch.RemoveFile("GameData/Version.txt");
        Assert.True(patch.NeedCopySyncLoadResource());
        patch.RemoveDir("GameData");
        // AddFile, RemoveFile and RemoveDir paths resolve under world.Data.
        Assert.False(Directory.Exists(world.Data + "/GameData"));
    }
}
