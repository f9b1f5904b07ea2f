/*
 * The network state that NativeUtility reports.
 */
namespace OutGame
{
    public enum EnumNetworkType
    {
        NONE = 0,
        WiFi = 1
    }
}
