/*
 * Stand-in for the Java network-utility class com.evranix.util.EvranixUtil: the hardware address
 * and the IPv4 address of this machine's first working network interface that is not loopback.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using com.unity3d.player;

namespace com.evranix.util
{
    public class EvranixUtil
    {
        static NetworkInterface FirstInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }

        public static string GetMacAddress(UnityPlayerActivity context)
        {
            var found = FirstInterface();
            return found == null ? string.Empty
                : string.Join(":", found.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        public static string getOutNetIP(UnityPlayerActivity context, int index)
        {
            var found = FirstInterface();
            var address = found == null ? null : found.GetIPProperties().UnicastAddresses
                .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? string.Empty : address.Address.ToString();
        }
    }
}
