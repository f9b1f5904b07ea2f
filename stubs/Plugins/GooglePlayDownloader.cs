/*
 * Stand-in for the Google Play expansion-file (OBB) plug-in GooglePlayDownloader: the expansion
 * folder is <persistentDataPath>/obb and the main file is main.<version>.<bundle id>.obb there.
 * There is no store to fetch from, so FetchOBB fetches nothing.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return Application.persistentDataPath + "/obb";
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (!Directory.Exists(expansionFilePath))
        {
            return null;
        }
        return Directory.GetFiles(expansionFilePath, "main.*." + Application.bundleIdentifier + ".obb").FirstOrDefault();
    }

    public static void FetchOBB()
    {
        Debug.Log("FetchOBB: no store to fetch the expansion file from");
    }
}
