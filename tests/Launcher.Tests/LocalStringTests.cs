/*
 * Checks the string table that LocalStringInternal builds from CSV text: lookups in the shipped
 * languageInternal.csv, quoted fields, duplicate keys, short rows and blank lines. Each test loads
 * its own table through Init and then sets CurrentLanguage, because the expected text for a key
 * depends on which language is current.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LocalStringTests
{
    /// <summary>
    /// The table and CurrentLanguage are static and shared by every test, so each test loads its
    /// whole table here and sets the language again before it asserts.
    /// </summary>
    static void Init(string csv)
    {
        LocalStringInternal.Init(new TextAsset(csv));
    }

    [Fact]
    public void J9_ShippedTableGivesEachLanguagesTextAndUnknownKeysBack()
    {
        Init(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "languageInternal.csv")));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.TWN;
        Assert.Equal("有 {0} KB 的更新，是否下載？", LocalStringInternal.GetString("LaunchText4"));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.ENG;
        Assert.Equal("An update of {0} KB is available. Download it?", LocalStringInternal.GetString("LaunchText4"));
        // A key that is not in the table comes back as the key itself, not as null or empty.
        Assert.Equal("LaunchText99", LocalStringInternal.GetString("LaunchText99"));

        // Goes through every language from KOR up to, but not including, Max. The key numbers skip
        // 25 to 31, so those keys need not be filled in for every language.
        for (var language = LocalStringInternal.Language.KOR; language < LocalStringInternal.Language.Max; language++)
        {
            LocalStringInternal.CurrentLanguage = language;
            foreach (int n in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 32, 33, 34, 35 })
            {
                string text = LocalStringInternal.GetString("LaunchText" + n);
                Assert.False(string.IsNullOrEmpty(text) || text == "LaunchText" + n, language + " LaunchText" + n);
            }
        }
    }

    [Fact]
    public void J9_QuotedFieldsReadBackWhole()
    {
        // Row q holds a quoted comma, doubled quotes and a quoted CRLF, then ends at x, so "next"
        // must still be read as its own key.
        Init("key,KOR,ENG,CHN,TWN\r\nq,\"a,b\",\"say \"\"hi\"\"\",\"line1\r\nline2\",x\r\nnext,1,2,3,4");
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.KOR;
        Assert.Equal("a,b", LocalStringInternal.GetString("q"));
        Assert.Equal("1", LocalStringInternal.GetString("next"));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.ENG;
        Assert.Equal("say \"hi\"", LocalStringInternal.GetString("q"));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.CHN;
        Assert.Equal("line1\r\nline2", LocalStringInternal.GetString("q"));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.TWN;
        Assert.Equal("x", LocalStringInternal.GetString("q"));
    }

    [Fact]
    public void J9_DuplicateKeysShorterRowKeepsTheEarlierColumnsItLacksAndBlankLinesAreSkipped()
    {
        // The second k row has only a KOR value, so ENG keeps y from the first row. The empty line
        // is skipped.
        Init("key,KOR,ENG,CHN,TWN\nk,x,y\n\nk,a\nshort,only\n");
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.KOR;
        Assert.Equal("a", LocalStringInternal.GetString("k"));
        LocalStringInternal.CurrentLanguage = LocalStringInternal.Language.ENG;
        Assert.Equal("y", LocalStringInternal.GetString("k"));
        // The key short is known but has no ENG value, so the result is empty rather than the key.
        Assert.Equal(string.Empty, LocalStringInternal.GetString("short"));
    }
}
