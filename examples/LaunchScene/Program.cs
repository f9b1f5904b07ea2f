/*
 * The start: runs the launch scene as the player would.
 * Usage: LaunchScene <data folder> <StreamingAssets folder>; answer y or n at each box.
 */
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: LaunchScene <data folder> <StreamingAssets folder>");
            return 2;
        }
        // The new-version address is asked of the stand-in patch server on this machine.
        CLaunchPatchWnd.PUBLIC_NEW_VERSION_URL_TEMPLATE = "http://127.0.0.1:8424/get_channel_package_url?channel={0}";
        CLaunchPatchWnd.BACKUP_PUBLIC_NEW_VERSION_URL_TEMPLATE = CLaunchPatchWnd.PUBLIC_NEW_VERSION_URL_TEMPLATE;
        var scene = LaunchScene.Build(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]));
        string end = scene.Run(message =>
        {
            Console.Write("OK? (y/n) ");
            string line = Console.ReadLine();
            return line != null && line.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
        }, Console.WriteLine);
        Console.WriteLine("end: " + end);
        return 0;
    }
}
