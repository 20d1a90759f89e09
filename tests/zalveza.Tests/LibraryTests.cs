using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using bbtPublic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace zalveza.Tests
{
    /// <summary>
    /// The platform server replacement (stubs/PlatformServer) on a free port, with a copy of its
    /// shipped data in a temporary folder.
    /// </summary>
    public sealed class PlatformServerFixture : IDisposable
    {
        public readonly string Address;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "zalveza_library_" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public PlatformServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "zalveza.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            string project = Path.Combine(root, "stubs", "PlatformServer");
            if (FindDll(project) == null)
                Process.Start(new ProcessStartInfo("dotnet", "build \"" + project + "\"") { UseShellExecute = false }).WaitForExit();
            foreach (string file in Directory.GetFiles(Path.Combine(project, "data"), "*", SearchOption.AllDirectories))
            {
                string copy = DataDir + file.Substring(Path.Combine(project, "data").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + FindDll(project) + "\" " + port + " \"" + DataDir + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            server.BeginOutputReadLine();
            Address = "http://127.0.0.1:" + port;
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
            return Directory.Exists(bin) ? Directory.GetFiles(bin, "PlatformServer.dll", SearchOption.AllDirectories).FirstOrDefault() : null;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }

    /// <summary>
    /// PublicClass.ResourseHelper (the layer under the resource library windows) against the
    /// server replacement, logged in as its teacher01. ResourseHelper is internal: called by name.
    /// Its methods that take or return ResourseInfo (loadResourse, SendRes_ToClass, addPraise) are
    /// not run here: ResourseInfo has System.Windows.Visibility fields, a WPF type.
    /// </summary>
    [Collection("PlatformServer")]
    public class LibraryTests : IClassFixture<PlatformServerFixture>
    {
        private static readonly Type Helper = typeof(ServerConfig).Assembly.GetType("zalveza.PublicClass.ResourseHelper");
        private readonly PlatformServerFixture fx;

        public LibraryTests(PlatformServerFixture fx)
        {
            this.fx = fx;
            ServerConfig.ServerAddress = fx.Address;
            JObject user = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "users.json")))[0];
            LoginInfo.userInfo = user;
            LoginInfo.UserId = user["userAccount"].ToString();
            LoginInfo.CourseInfo = (JObject)user["eduConfList"][0];
            LoginInfo.schoolId = user["custId"].ToString();
            LoginInfo.provinceCode = user["proviceCode"].ToString();
        }

        private static object Call(string name, params object[] args)
        {
            MethodInfo method = Helper.GetMethods().Single(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(null, args);
        }

        [Fact]
        public void AddMyRes_AddsACloudResourceOnceToMyResources()
        {
            Assert.False((bool)Call("ResExist", "R0001"));

            Assert.True((bool)Call("AddMyRes", "R0001", "0", "3"));

            Assert.True((bool)Call("ResExist", "R0001"));
            Assert.True((bool)Call("ResExist", "R0001", "3"));
            Assert.Contains(((JArray)Call("getMyRes", "CL0111")).Cast<JObject>(), r => r["ResId"].ToString() == "R0001");
            // a second add and an unknown resource are refused (Status not "0")
            Assert.False((bool)Call("AddMyRes", "R0001", "0", "3"));
            Assert.False((bool)Call("AddMyRes", "R9999", "0", "3"));
        }

        [Fact]
        public void AddMyRes_FailsWhenTheServerCannotBeReached()
        {
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            ServerConfig.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            Assert.False((bool)Call("AddMyRes", "R0001", "0", "3"));
            Assert.False((bool)Call("ResExist", "R0001"));
        }
    }
}
