/*
 * Loads a CSV text asset into a static table that maps each key to one string per language, then
 * GetString returns the column for the current language. Init must run first. Before that, and for
 * missing keys, GetString logs a warning and returns the key itself.
 */
using UnityEngine;
using System.Collections.Generic;
using LauncherCsvFile;
using System.IO;
using System.Text.RegularExpressions;

public class LocalStringInternal
{
    /// <summary>
    /// Order must match the CSV columns after the key: column 1 is KOR, 2 ENG, 3 CHN, 4 TWN. Max
    /// sizes each row array.
    /// </summary>
    public enum Language
    {
        KOR = 0,
        ENG,
        CHN,
        TWN,
        Max
    }

    private static Dictionary<string, string[]> translation;
    private static bool inited = false;
    private static Language currentLanguage = Language.CHN;

    public static Language CurrentLanguage
    {
        get { return currentLanguage; }
        set { currentLanguage = value; }
    }

    public static string GetString(string key)
    {
        if (!inited)
        {
            Debug.LogWarningFormat("Try to GetString before init:[{0}]", key);
        }
        if (translation == null)
        {
            return key;
        }
        string[] strings;
        string result = key;
        if (translation.TryGetValue(key, out strings) && strings != null)
        {
            // Every array holds Language.Max entries, so currentLanguage must stay below Max.
            result = strings[(int)currentLanguage];
        }
        else
        {
            Debug.LogWarningFormat("Try to GetString but not found![{0}]", key);
        }
        return result;
    }

    static string descapeString(string s)
    {
        // Replaces the two-character escapes backslash-backslash, backslash-n and backslash-r with
        // the real characters in one left-to-right pass. For example, backslash-backslash-n
        // becomes a backslash followed by n.
        return System.Text.RegularExpressions.Regex.Replace(s, @"\\\\|\\n|\\r", m =>
        {
            switch (m.Value)
            {
                case @"\\":
                    return "\\";
                case @"\n":
                    return "\n";
                case @"\r":
                    return "\r";
                default:
                    break;
            }
            return m.Value;
        });
    }

    static MatchEvaluator dz;

    static bool SetLanguage(TextAsset fileData)
    {
        // Set before parsing, so it stays true even if reading the CSV throws.
        inited = true;

        Stream fileStream = new MemoryStream(fileData.bytes);
        TextWriter fileWriter = new StreamWriter(fileStream);
        fileWriter.Write(fileData.text);
        fileStream.Seek(0, SeekOrigin.Begin);
        List<string> row = new List<string>();
        translation = new Dictionary<string, string[]>();
        using (CsvFileReader reader = new CsvFileReader(fileStream, EmptyLineBehavior.NoColumns))
        {
            // The first row is the header and is discarded.
            reader.ReadRow(row); // 跳过表头
            while (reader.ReadRow(row))
            {
                // A blank line reads as a row with no columns and is skipped.
                if (row.Count == 0)
                {
                    continue;
                }
                string[] strings;
                // A duplicate key reuses the earlier array, so later rows overwrite the columns
                // they supply. For example, "k,x,y" followed by "k,a" leaves KOR=a and ENG=y.
                if (translation.ContainsKey(row[0]))
                {
                    strings = translation[row[0]];
                }
                else
                {
                    strings = new string[(int)Language.Max];
                    translation[row[0]] = strings;
                }
                for (int i = 0; i < (int)Language.Max; i++)
                {
                    if (i + 1 >= row.Count)
                    {
                        // Columns a short row lacks keep their earlier value or become empty,
                        // never null.
                        strings[i] = string.IsNullOrEmpty(strings[i]) ? string.Empty : strings[i];
                    }
                    else
                    {
                        strings[i] = row[i + 1];
                    }
                }
            }
        }
        return true;
    }

    public static void Init(TextAsset text)
    {
		// A null asset leaves the table unset, so GetString keeps returning keys.
		if (null != text) {
			SetLanguage(text);
		}
    }
}
