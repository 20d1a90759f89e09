/*
 * Runs the online quiz relay end to end over WebSocket against the fixture's server. Connect opens
 * a socket on the class path for the teacher or a pad and feeds each parsed JSON message into that
 * client's own BlockingCollection; Next takes from it with a timeout, and Online reduces a
 * code-2000 message to its list of students. The test follows a fixed order: teacher joins, pad
 * joins, exam starts, answer relayed, exam ends, late answer dropped, pad leaves. It then reads
 * what the server wrote to padexams.json in the fixture's data folder.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using bbtPublic;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using Xunit;

namespace zalveza.Tests
{
    /// <summary>
    /// The online-quiz relay of the server replacement as TeachMain uses it (WebSocketConnect,
    /// OnMessage, btnStartExam_Click, btnEndExam_Click): the teacher's PC and one pad of class C0701.
    /// </summary>
    [Collection("PlatformServer")]
    public class OnlineTests
    {
        private readonly PlatformServerFixture fx;

        public OnlineTests(PlatformServerFixture fx)
        {
            this.fx = fx;
            // The static address is set for each test instance, so every socket URL built from
            // WEBSOCKET_SERVER reaches the fixture's port.
            ServerConfig.ServerAddress = fx.Address;
        }

        private static WebSocket Connect(string who, BlockingCollection<JObject> inbox)
        {
            WebSocket ws = new WebSocket(ServerConfig.WEBSOCKET_SERVER + "/teacher01/C0701/" + who);
            // The handler runs on the socket's thread; the blocking collection passes each message
            // to the test thread in arrival order.
            ws.OnMessage += (s, e) => inbox.Add(JObject.Parse(e.Data));
            ws.Connect();
            return ws;
        }

        private static JObject Next(BlockingCollection<JObject> inbox, int ms = 5000)
        {
            JObject jo;
            // Returns null on timeout, so a missing message fails the assertion that follows
            // instead of hanging the test.
            return inbox.TryTake(out jo, ms) ? jo : null;
        }

        /// <summary>As OnMessage reads code 2000: the stuId of each student online.</summary>
        private static string Online(JObject jo)
        {
            // With an empty result array this gives "2000:", the form expected before any pad has
            // joined.
            return jo["code"] + ":" + string.Join(",", ((JArray)jo["result"]).Select(s => s["stuId"]));
        }

        [Fact]
        public void Quiz_RelaysTheOnlineListTheAnswerAndTheEnd()
        {
            var pc = new BlockingCollection<JObject>();
            var pad = new BlockingCollection<JObject>();
            using (WebSocket teacher = Connect("PC", pc))
            {
                // On connecting, the teacher receives the online list, which is empty at this
                // point.
                Assert.Equal("2000:", Online(Next(pc)));
                using (WebSocket student = Connect("stu0701", pad))
                {
                    Assert.Equal("2000:stu0701", Online(Next(pc)));
                    teacher.Send("{\"code\":\"1000\",\"info\":{\"examId\":\"X1\",\"classId\":\"C0701\",\"examType\":\"1\"}}");
                    Assert.Equal("1000", (string)Next(pad)["code"]);
                    student.Send("{\"code\":\"1001\",\"examId\":\"X1\",\"answer\":\"A\"}");
                    JObject answer = Next(pc);
                    Assert.Equal("1001:stu0701:1", answer["code"] + ":" + answer["studentId"] + ":" + answer["count"]);

                    teacher.Send("{\"code\":\"1009\",\"info\":{\"examId\":\"X1\",\"classId\":\"C0701\",\"examType\":\"1\"}}");
                    Assert.Equal("1009", (string)Next(pad)["code"]);
                    student.Send("{\"code\":\"1001\",\"examId\":\"X1\",\"answer\":\"B\"}");
                    // After code 1009 the relay drops the answer: waiting one second and getting
                    // null shows that nothing reached the teacher.
                    Assert.Null(Next(pc, 1000));
                }
                // Disposing the pad's socket closes it, and the teacher receives a new list with
                // nobody online.
                Assert.Equal("2000:", Online(Next(pc)));
            }
            // Single fails if exam X1 was stored more than once or not at all.
            JObject exam = JArray.Parse(File.ReadAllText(Path.Combine(fx.DataDir, "padexams.json"))).Cast<JObject>().Single(e => (string)e["examId"] == "X1");
            // Only answer A, sent before the end, is stored; B, sent after code 1009, is not.
            Assert.Equal("1:stu0701=A", exam["state"] + ":" + string.Join(",", exam["answers"].Select(a => a["studentId"] + "=" + a["answer"])));
        }
    }
}
