/*
 * Holds shared static URL prefixes: empty for web, file scheme for local paths.
 */
using UnityEngine;

namespace PRIBETRO.Engine
{
    public class PluginCommonInfo
    {
        public static string WWW_PREFIX = string.Empty;
        public static string WWW_LOCAL_PREFIX = "file://";
    }
}
