/*
 * Downloads a zip in the background to a temporary file, with a progress bar, then unpacks its
 * file entries under the install folder. Window_Loaded starts the download. The completion handler
 * unpacks the zip, or hands any error to Fail, which logs it, alerts and closes the window with
 * false. Cancel stops the download, and the completion handler then returns without closing. The
 * temporary file is deleted after every completion.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;
using bbtPublic;
using bbtPublic.App.DAL;

namespace zalveza
{
    /// <summary>
    /// Downloads and installs a toolbox program (app.downloadFile, the URL of a zip of the
    /// program's folder, absolute or relative to ServerAddress) into
    /// MyAppDAL.AppInstalPath\app.plugExePath; closes with true when it is installed.
    /// </summary>
    public partial class DownloadToolBox : Window
    {
        private MyApp app;
        private WebClient client = new WebClient();
        /// <summary>
        /// GetTempFileName creates an empty file when the window is built. The completion handler's
        /// finally block deletes it.
        /// </summary>
        private string zipPath = Path.GetTempFileName();

        public DownloadToolBox(MyApp app)
        {
            InitializeComponent();
            this.app = app;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtInfo.Text = "正在下载" + app.plugName + "...";
            // Both handlers are attached before the download starts. WebClient raises these events
            // on the UI thread's context, so progress can be set directly.
            client.DownloadProgressChanged += (s, a) => progress.Value = a.ProgressPercentage;
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
            try
            {
                client.DownloadFileAsync(new Uri(new Uri(ServerConfig.ServerAddress + "/"), app.downloadFile), zipPath);
            }
            catch (UriFormatException ex)
            {
                Fail(ex);
            }
        }

        private void Fail(Exception ex)
        {
            new LogText(DateTime.Now.ToString("yyyy-MM-dd")).ErrWriter(ex, "应用下载失败=" + app.downloadFile);
            zalveza.mycontrol.Alert.Show("应用下载失败，请重试！", this);
            DialogResult = false;
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    // A cancelled download sets no DialogResult, so the window stays open; the
                    // finally block still removes the zip.
                    return;
                }
                if (e.Error != null)
                {
                    // Rethrowing sends download errors to the same catch, and so to Fail, as
                    // extraction errors.
                    throw e.Error;
                }
                // The trailing backslash makes the prefix test below exact. Without it, "…\Tool"
                // would also accept "…\Tool2\x".
                string folder = Path.GetFullPath(Path.Combine(MyAppDAL.AppInstalPath, app.plugExePath)) + "\\";
                using (ZipArchive zip = new ZipArchive(File.OpenRead(zipPath)))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = Path.GetFullPath(Path.Combine(folder, entry.FullName));
                        // An entry may not leave the program's folder; folder entries have no name.
                        if (!target.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || entry.Name == "")
                        {
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream from = entry.Open())
                        using (FileStream to = File.Create(target))
                        {
                            from.CopyTo(to);
                        }
                    }
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
            finally
            {
                File.Delete(zipPath);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CancelAsync makes DownloadFileCompleted fire with Cancelled set.
            client.CancelAsync();
        }
    }
}
