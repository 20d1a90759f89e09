/*
 * Starts one server process for the PlatformServer test collection. The constructor finds the
 * solution root, copies the server project's data files into a new temporary folder, and picks a
 * free loopback port. It then launches the built PlatformServer.dll with that port and folder and
 * waits until the port accepts connections. Tests read Address and DataDir; Dispose kills the
 * process and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace zalveza.Tests
{
    /// <summary>
    /// xUnit creates PlatformServerFixture once for all classes marked
    /// [Collection("PlatformServer")] and disposes it after the last one.
    /// </summary>
    [CollectionDefinition("PlatformServer")]
    public class PlatformServerCollection : ICollectionFixture<PlatformServerFixture>
    {
    }

    /// <summary>
    /// The platform server replacement (stubs/PlatformServer) on a free port, with a copy of its
    /// shipped data in a temporary folder: one server for all the test classes of the collection "PlatformServer".
    /// </summary>
    public sealed class PlatformServerFixture : IDisposable
    {
        public readonly string Address;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "zalveza_server_" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public PlatformServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder; if no zalveza.sln lies above it,
            // GetDirectoryName finally returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "zalveza.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            string project = Path.Combine(root, "stubs", "PlatformServer");
            foreach (string file in Directory.GetFiles(Path.Combine(project, "data"), "*", SearchOption.AllDirectories))
            {
                // Keeps each file's path relative to data, so subfolders are recreated under
                // DataDir.
                string copy = DataDir + file.Substring(Path.Combine(project, "data").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // Binding port 0 lets the OS choose a free port, which is released again so the server
            // can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + FindDll(project) + "\" " + port + " \"" + DataDir + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading the redirected stdout asynchronously keeps the pipe drained, so the server
            // does not stall on full output.
            server.BeginOutputReadLine();
            Address = "http://127.0.0.1:" + port;
            // Polls up to 100 times, 200 ms apart (about 20 seconds), until a TCP connect
            // succeeds.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(200); }
            }
            throw new Exception("PlatformServer did not start");
        }

        private static string FindDll(string project)
        {
            string bin = Path.Combine(project, "bin");
            // Takes the first PlatformServer.dll under bin in any configuration, or null when the
            // project has not been built.
            return Directory.Exists(bin) ? Directory.GetFiles(bin, "PlatformServer.dll", SearchOption.AllDirectories).FirstOrDefault() : null;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }
}
