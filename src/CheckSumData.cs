/*
 * Per-file record of name, size and checksum, with deletion marked by a sentinel and sorting by
 * file name.
 */
using System;

using UnityEngine;

using PRIBETRO.Engine;


[Serializable]
public struct CheckSumData : IComparable<CheckSumData> 
{
    public string filename;
    public int filesize;
    public string checksum1;

    public CheckSumData(string filename, int filesize, string checksum1, string checksum2, int version, int patchVersion)
    {
        this.filename = filename;
        this.filesize = filesize;
        this.checksum1 = checksum1;
    }

    public bool IsDeleted
    {
        get
        {
            // A size of -1 together with an empty checksum marks a file as deleted.
            return filesize == -1 && string.IsNullOrEmpty(checksum1);
        }
    }

    public int CompareTo(CheckSumData other)
    {
        // Ordinal comparison is case-sensitive and ignores culture, so "B" sorts before "a".
        return string.CompareOrdinal(filename, other.filename);
    }
}
