/*
 * Resolves the local host name through DNS and returns only its IPv4 addresses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace zalveza.Utils
{
    public static class AddressHelper
    {
        /// <summary>IPv4 addresses of this machine.</summary>
        public static List<IPAddress> GetLocalhostIPv4Addresses()
        {
            // IPv6 entries are filtered out, so the list can be empty.
            return Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToList();
        }
    }
}
