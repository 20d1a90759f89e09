using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Windows;
using bbtPublic;
using DrawMeServer;
using zalveza.PublicPage;

// The version UpdateThread.checkVersion compares with the server's updateconfig.xml.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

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

        private static ServiceHost host;

        /// <summary>Starts hosting the DrawMe service on the port Login chose; sets s_IsServer.</summary>
        public static void StartServer()
        {
            try
            {
                host = new ServiceHost(typeof(DrawMeService), new Uri("net.tcp://localhost:" + Login.WCFport + "/DrawMeService/service"));
                host.Open();
                s_IsServer = true;
            }
            catch (Exception ex)
            {
                host = null;
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex, false);
            }
        }

        /// <summary>Stops the DrawMe service host; clears s_IsServer.</summary>
        public static void StopServer()
        {
            if (host != null)
            {
                DrawMeService.DisconnectAll();
                try
                {
                    host.Close();
                }
                catch (Exception)
                {
                    host.Abort();
                }
                host = null;
            }
            s_IsServer = false;
        }

        /// <summary>
        /// Folders, local IP, update check (UpdateProcess installs and ends the program), splash, then
        /// the main window: BeikeMain when the program was last exited from it (it needs a login), else TeachMain.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            foreach (string dir in new string[] { "temp\\", "live_screen\\", "updatefiles\\", "Tools\\" })
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + dir);
            }
            BBTPublic.CurrentIp = Login.GetLocalIP();

            if (UpdateThread.checkVersion())
            {
                new UpdateProcess().Show();
                return;
            }
            new StartAnimation().ShowDialog();

            IniFiles ini = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\config.ini");
            if (ini.ReadString("ShowWindowTag", "CurrentWindow", "") == "Beike")
            {
                new Login().ShowDialog();
                if (BBTPublic.IsLogin)
                {
                    MainWindow = new BeikeMain(null, null);
                    MainWindow.Show();
                    return;
                }
            }
            MainWindow = new TeachMain(null);
            MainWindow.Show();
            MainWindow.WindowState = WindowState.Maximized;
        }
    }
}
