/*
 * The package's meta data carried in a checksum bundle beside its file list.
 */
using System;

[Serializable]
public class PackageMetaInfo
{
}
