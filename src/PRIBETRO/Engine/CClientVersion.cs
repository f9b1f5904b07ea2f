/*
 * Holds the client build number as one shared static string.
 */
using UnityEngine;

namespace PRIBETRO.Engine
{
    /* 客户端版本 */
    public static class CClientVersion
    {
        public static string              g_VersionInfo = "14063"; 
    }
}
