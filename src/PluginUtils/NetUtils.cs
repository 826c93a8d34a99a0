using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PluginUtils
{
    /// <summary>
    /// Network helpers.
    /// </summary>
    public class NetUtils
    {
        /// <summary>
        /// This device's IPv4 address: the first one of an interface that is up, preferring
        /// one that is not loopback.
        /// </summary>
        public static string ip()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .OrderBy(a => System.Net.IPAddress.IsLoopback(a))
                .ToList();
            return addresses.Count > 0 ? addresses[0].ToString() : "127.0.0.1";
        }
    }
}
