/*
 * Resolves the host name and an IPv4 address once, in the static constructor, and caches them in
 * static properties that the Get methods return. GetLocalIP shares no state with that cache and
 * scans the network interfaces on every call.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Velneto.RISr2.Lib.LogWriter;
using System;

namespace Velneto.RISr2.Lib.util
{
    public class EnvironmentHelper
    {
        public static string FullComputerName { get; private set; }

        public static string ClientLocalIP { get; private set; }

        static EnvironmentHelper()
        {
            try
            {
                // An empty string resolves the local host; an empty result falls back to the short
                // machine name.
                FullComputerName = Dns.GetHostEntry("").HostName;
                if (string.IsNullOrEmpty(FullComputerName))
                {
                    FullComputerName = System.Environment.MachineName;
                }

                IPAddress[] ips = Dns.GetHostAddresses(Dns.GetHostName());
                // Each IPv4 address overwrites the previous one, so the last one listed wins; with
                // none, ClientLocalIP stays null.
                foreach (IPAddress ip in ips)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        LogManager.GetCachedLogger("EnterpriseManager").Debug("hostIP: " + ip.ToString());
                        ClientLocalIP = ip.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure sets both values to empty strings, including a host name already
                // resolved.
                ClientLocalIP = "";
                FullComputerName = "";
            }
        }

        public static string GetLocalIP()
        {
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                if (n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                if (!n.Supports(NetworkInterfaceComponent.IPv4))
                {
                    continue;
                }

                var properties = n.GetIPProperties();
                var gatewayAddresses = properties.GatewayAddresses;
                // Only interfaces with a gateway count; the first IPv4 unicast address found is
                // returned.
                if (gatewayAddresses.Count() > 0)
                {
                    foreach (var address in properties.UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return address.Address.ToString();
                        }
                    }
                }
            }
            // Reached when no up, non-loopback IPv4 interface with a gateway has an IPv4 address.
            return null;
        }

        public static string GetClientLocalIP()
        {
            return ClientLocalIP;
        }

        public static string GetFullComputerName()
        {
            return FullComputerName;
        }
    }
}
