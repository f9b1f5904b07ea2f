/*
 * Asset holding package metadata alongside a list of per-file checksum records.
 */
using UnityEngine;
using System.Collections.Generic;

public class CResourceCheckSumData : ScriptableObject
{
    [SerializeField]
    public PackageMetaInfo packageMetaInfo;

    [SerializeField]
    public List<CheckSumData> GlobalData = new List<CheckSumData>();
}
