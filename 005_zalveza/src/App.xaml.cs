using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// The program. It hosts the DrawMe ink-sharing WCF service
    /// (net.tcp://localhost:&lt;port&gt;/DrawMeService/service) that TeachMain's pages share strokes through.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>True while this process hosts the DrawMe service.</summary>
        public static bool s_IsServer;

        /// <summary>Starts hosting the DrawMe service; sets s_IsServer.</summary>
        public static void StartServer()
        {
            throw new NotImplementedException();
        }

        /// <summary>Stops the DrawMe service host; clears s_IsServer.</summary>
        public static void StopServer()
        {
            throw new NotImplementedException();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            throw new NotImplementedException();
        }
    }
}
