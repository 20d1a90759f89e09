using System;
using System.Collections.Generic;
using System.Net;

namespace zalveza.Utils
{
    public static class AddressHelper
    {
        /// <summary>IPv4 addresses of this machine.</summary>
        public static List<IPAddress> GetLocalhostIPv4Addresses()
        {
            throw new NotImplementedException();
        }
    }
}
