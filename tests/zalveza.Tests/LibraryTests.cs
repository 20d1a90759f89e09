/*
 * Runs the internal ResourseHelper's static methods by reflection against the shared server
 * fixture, logged in as the first user of the fixture's users.json. The constructor points
 * ServerConfig and LoginInfo at the fixture before each test, because xUnit builds a new instance
 * per test. One test adds a cloud resource and checks it is present and cannot be added twice. The
 * other two point ServerAddress at a port with no server, or at a listener that replies with no
 * body, to check the failure answers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using bbtPublic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace zalveza.Tests
{
    /// <summary>
    /// PublicClass.ResourseHelper (the layer under the resource library windows) against the
    /// server replacement, logged in as its teacher01. ResourseHelper is internal: called by name.
    /// Its methods that take or return ResourseInfo (loadResourse, SendRes_ToClass, addPraise) are
    /// not run here: ResourseInfo has System.Windows.Visibility fields, a WPF type.
    /// </summary>
    [Collection("PlatformServer")]
    public class LibraryTests
    {
        /// <summary>
        /// Assembly.GetType finds the type by its full name, which reaches an internal class that
        /// typeof cannot name from this assembly.
        /// </summary>
        private static readonly Type Helper = typeof(ServerConfig).Assembly.GetType("zalveza.PublicClass.ResourseHelper");
        private readonly PlatformServerFixture fx;

        public LibraryTests(PlatformServerFixture fx)
        {
            this.fx = fx;
            // This is reset for every test, so the tests that point ServerAddress at a dead or
            // empty port do not carry that over to later tests.
            ServerConfig.ServerAddress = fx.Address;
            JObject user = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "users.json")))[0];
            LoginInfo.userInfo = user;
            LoginInfo.UserId = user["userAccount"].ToString();
            // The first entry of eduConfList becomes the course context the helper's calls use.
            LoginInfo.CourseInfo = (JObject)user["eduConfList"][0];
            LoginInfo.schoolId = user["custId"].ToString();
            LoginInfo.provinceCode = user["proviceCode"].ToString();
        }

        private static object Call(string name, params object[] args)
        {
            // The overload is chosen by name and argument count, so ResExist with one argument and
            // with two resolve to different methods; Single throws if no overload, or more than
            // one, has that count.
            MethodInfo method = Helper.GetMethods().Single(m => m.Name == name && m.GetParameters().Length == args.Length);
            // The first argument is null because the methods are static.
            return method.Invoke(null, args);
        }

        [Fact]
        public void AddMyRes_AddsACloudResourceOnceToMyResources()
        {
            // This needs the fixture's data to start without R0001 among this user's resources.
            Assert.False((bool)Call("ResExist", "R0001"));

            Assert.True((bool)Call("AddMyRes", "R0001", "0", "3"));

            Assert.True((bool)Call("ResExist", "R0001"));
            // The second argument matches the "3" passed to AddMyRes, so the resource is found
            // under that value as well.
            Assert.True((bool)Call("ResExist", "R0001", "3"));
            // CL0111 is used here as the key that lists the resource just added.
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
            // The port comes from a listener that is stopped right away, so nothing is listening
            // there and every request is refused at connect.
            ServerConfig.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            // A connection failure must come back as false rather than escape as an exception.
            Assert.False((bool)Call("AddMyRes", "R0001", "0", "3"));
            Assert.False((bool)Call("ResExist", "R0001"));
        }

        [Fact]
        public void GetCloudsRes_AnswersNullWhenTheServerRepliesEmpty()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // Same free-port trick as above, but here an HttpListener takes the port so that the
            // reply can be controlled.
            ServerConfig.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener empty = new HttpListener();
            // HttpListener prefixes must end in a slash.
            empty.Prefixes.Add(ServerConfig.ServerAddress + "/");
            empty.Start();
            try
            {
                // the reply: status 200 with no body
                Task.Run(() => empty.GetContext().Response.Close());

                // GetContext blocks until this single request arrives, and the helper must map the
                // empty 200 reply to null.
                Assert.Null(Call("GetCloudsRes", "CL0111"));
            }
            finally
            {
                // Closing also ends a GetContext that is still waiting, if the request never came.
                empty.Close();
            }
        }
    }
}
