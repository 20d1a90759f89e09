/*
 * Exercises the shared client services: ini reading and writing, the login request's signature and
 * DES encryption, the Json builder, SQLite tables, and the HTTP calls to the fixture's server.
 * Each instance creates its own temporary folder and captures the static app ID, secret and server
 * address when it is built; Dispose writes them back, clears the access token and deletes the
 * folder. Server tests first call UseServer, which points ServerConfig and BBTPublic at the
 * fixture's app.json. They then build requests the way the client does and compare the answers
 * with the fixture's data files.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using bbtPublic;
using bbtPublic.App.DAL;
using Newtonsoft.Json.Linq;
using open189_sign.v1;
using Xunit;
using zalveza.Utils;

namespace zalveza.Tests
{
    /// <summary>
    /// The shared services (bbtPublic, zalveza.Utils) under Login, the toolbox and the uploads: ini files, the login
    /// request's signature and encryption, Json, SQLite, and the server calls against the server replacement
    /// (PlatformServerFixture). The app pair and server address the tests change are put back.
    /// </summary>
    [Collection("PlatformServer")]
    public class ServicesTests : IDisposable
    {
        private readonly PlatformServerFixture server;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zalveza_services_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured in the field initializer, before the test body changes any of these statics;
        /// xUnit creates a new instance for each test.
        /// </summary>
        private readonly string[] saved = { BBTPublic.APPID, BBTPublic.appSecret, ServerConfig.ServerAddress };

        public ServicesTests(PlatformServerFixture server)
        {
            this.server = server;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            BBTPublic.APPID = saved[0];
            BBTPublic.appSecret = saved[1];
            ServerConfig.ServerAddress = saved[2];
            // The token is cleared as well, since the login test sets it.
            UserAuth.access_token = null;
            Directory.Delete(dir, true);
        }

        /// <summary>Login.ISUserAuth's request parameters with their signature, before encryption.</summary>
        private static Json LoginParams(string account, string password)
        {
            // The signature covers the same fields in key order, which SortedDictionary provides.
            SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
            dic.Add("appId", BBTPublic.APPID);
            dic.Add("loginName", account);
            // The password goes as lowercase MD5 hex, both in the signed set and in the payload.
            dic.Add("password", Utility.MD5(password).ToLower());
            Json user = new Json();
            user.Add("appId", BBTPublic.APPID);
            user.Add("loginName", account);
            user.Add("password", Utility.MD5(password).ToLower());
            // sign is added only to the payload and is not part of the signed fields.
            user.Add("sign", Utility.DoSignature(dic, BBTPublic.appSecret));
            return user;
        }

        /// <summary>Points the client at the server, with the server's app pair (its teacher01 has the password "Teacher123").</summary>
        private void UseServer()
        {
            ServerConfig.ServerAddress = server.Address;
            // Reads the app ID and secret from the server's own data, so the signatures built here
            // match what the server expects.
            JObject app = JObject.Parse(File.ReadAllText(Path.Combine(server.DataDir, "app.json")));
            BBTPublic.APPID = (string)app["appId"];
            BBTPublic.appSecret = (string)app["appSecret"];
        }

        [Fact]
        public void Ini_LockCountAndRememberedPassword()
        {
            // lockusers.ini as Login counts failed logins and clears them after a login
            string lockIni = Path.Combine(dir, "lockusers.ini");
            IniFiles lockFile = new IniFiles(lockIni);
            for (int i = 0; i < 2; i++)
            {
                // Follows a failed login: read the count (default 0), then write it back increased
                // by one, together with the lock time.
                int count = int.Parse(lockFile.ReadString("teacher01", "COUNT", "0")) + 1;
                new INIHelper(lockIni).IniWriteValue("teacher01", "LOCK_TIME", "2024-09-01 08:00:0" + i);
                new INIHelper(lockIni).IniWriteValue("teacher01", "COUNT", count.ToString());
            }
            new INIHelper(lockIni).IniWriteValue("teacher02", "COUNT", "5");
            // Sections keep the order of their first write, and the second round overwrote
            // LOCK_TIME and COUNT in place.
            Assert.Equal("[teacher01]\r\nLOCK_TIME=2024-09-01 08:00:01\r\nCOUNT=2\r\n[teacher02]\r\nCOUNT=5\r\n", File.ReadAllText(lockIni));
            // Section and key lookups ignore case.
            Assert.Equal("2", lockFile.ReadString("TEACHER01", "count", ""));
            lockFile.EraseSection("teacher01");
            Assert.Equal("", lockFile.ReadString("teacher01", "COUNT", ""));
            Assert.Equal("5", lockFile.ReadString("teacher02", "COUNT", ""));

            // users.ini as Login remembers (or not) the password, read back as Login fills its account list
            string usersIni = Path.Combine(dir, "users.ini");
            IniFiles users = new IniFiles(usersIni);
            foreach (string[] u in new[] { new[] { "teacher01", "Teacher123", "王老师" }, new[] { "teacher02", "", "李老师" }, new[] { "teacher01", "New#pass9", "王老师" } })
            {
                // Erasing first moves a re-saved account to the end, which is why teacher02 now
                // comes before teacher01.
                users.EraseSection(u[0]);
                // An empty password is written as empty, not encoded.
                new INIHelper(usersIni).IniWriteValue(u[0], "PASSWORD", u[1] == "" ? "" : StringHelper.symmetry_Encode(u[1], "YOUR_KEY"));
                new INIHelper(usersIni).IniWriteValue(u[0], "USER_NAME", u[2]);
            }
            StringCollection sections = new StringCollection();
            users.ReadSections(sections);
            Assert.Equal(new[] { "teacher02", "teacher01" }, sections.Cast<string>());
            Assert.Equal("王老师", users.ReadString2("teacher01", "USER_NAME", ""));
            // The file holds only the encoded form of the password.
            Assert.DoesNotContain("New#pass9", File.ReadAllText(usersIni));
            Assert.Equal("New#pass9", StringHelper.symmetry_Decode(users.ReadString("teacher01", "PASSWORD", ""), "YOUR_KEY"));
            Assert.Equal("", StringHelper.symmetry_Decode(users.ReadString("teacher02", "PASSWORD", ""), "YOUR_KEY"));
        }

        [Fact]
        public void EncryptJYY_DesCbcKeyedWithTheSecretPaddedToEightBytes()
        {
            // the server's secret is longer than 8 bytes (Server_LoginFillsLoginInfoAndItems); a shorter one is padded with '0'
            BBTPublic.appSecret = "abc";
            string text = "{\"loginName\":\"王老师\"}";
            // EncryptJYY returns hex; the test lowercases it and turns each pair back into a byte.
            string hex = EncodeUtils.EncryptJYY(text).ToLower();
            // The secret padded to 8 bytes: abc becomes abc00000.
            byte[] key = Encoding.UTF8.GetBytes("abc00000");
            byte[] cipher = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            using (DES des = DES.Create())
            {
                // Decrypts with those 8 bytes as both key and IV, using DES's default CBC mode and
                // PKCS7 padding.
                Assert.Equal(text, Encoding.UTF8.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(cipher, 0, cipher.Length)));
            }
        }

        [Fact]
        public void Json_NestsParamsAndKeepsNumbers()
        {
            // the shape of ResourseHelper's and MyResource's JSON requests
            Json param = new Json();
            param.Add("userAccount", "teacher01");
            param.Add("limit", 1000);
            param["resId"] = "R1";
            // Assigning through the indexer replaces the value, so resId ends as R2.
            param["resId"] = "R2";
            Json json = new Json();
            json.Add("StreamingNo", "20240901080000");
            json.Add("Params", param);
            json.Add("AppId", "zalveza-pc");
            // Value is the JSON text, and the properties keep their insertion order.
            JObject jo = JObject.Parse(json.Value);
            Assert.Equal(new[] { "StreamingNo", "Params", "AppId" }, jo.Properties().Select(p => p.Name));
            Assert.Equal("R2", (string)jo["Params"]["resId"]);
            // Integers stay JSON numbers, not strings.
            Assert.Equal(JTokenType.Integer, jo["Params"]["limit"].Type);
        }

        [Fact]
        public void Sqlite_TablesCreatedAndToolAppsKept()
        {
            SQLiteHelper.dbFile = Path.Combine(dir, "zalveza.db");
            SQLiteHelper.InitUserResTable();
            // The second call runs against the existing table without error.
            SQLiteHelper.InitUserResTable();
            MyAppDAL.InitTable();
            Assert.Equal(new[] { "MyApp", "UserRes" },
                SQLiteHelper.Query("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").Rows.Cast<DataRow>().Select(r => (string)r[0]));

            // AddAppThread records a program once; UpdateAppThread replaces the record after an update
            MyAppDAL.Save(new MyApp { plugAppid = "T0001", plugName = "O'Neil 几何画板", plugVersion = "1.0.0" }, false);
            // With false, saving the same plugAppid again leaves the first record unchanged.
            MyAppDAL.Save(new MyApp { plugAppid = "T0001", plugName = "几何画板", plugVersion = "2.0.0" }, false);
            MyApp app = MyAppDAL.GetList().Single();
            Assert.Equal("O'Neil 几何画板", app.plugName);
            Assert.Equal("1.0.0", app.plugVersion);
            // With true, the record is replaced, so the version becomes 2.0.0.
            MyAppDAL.Save(new MyApp { plugAppid = "T0001", plugName = "几何画板", plugVersion = "2.0.0" }, true);
            Assert.Equal("2.0.0", MyAppDAL.GetList().Single().plugVersion);
        }

        [Fact]
        public void Server_LoginFillsLoginInfoAndItems()
        {
            UseServer();
            JObject teacher = JArray.Parse(File.ReadAllText(Path.Combine(server.DataDir, "users.json")))
                .Cast<JObject>().First(u => (string)u["userAccount"] == "teacher01");
            ServerHelper helper = new ServerHelper();
            // The encrypted parameters go in the query string as lowercase hex; status 1 is a
            // refusal and 0 is success.
            string wrong = helper.PostData(ServerConfig.SERVER_USER_LOGIN + "?paramsJson=" + EncodeUtils.EncryptJYY(LoginParams("teacher01", "nope").Value).ToLower());
            Assert.Equal("1", (string)JObject.Parse(wrong)["status"]);
            JObject root = JObject.Parse(helper.PostData(ServerConfig.SERVER_USER_LOGIN + "?paramsJson=" + EncodeUtils.EncryptJYY(LoginParams("teacher01", "Teacher123").Value).ToLower()));
            Assert.Equal("0", (string)root["status"]);

            // Login.ISUserAuth keeps the token, SetLoginInfo loads the user
            UserAuth.UserId = "teacher01";
            // Get_LoginInfo uses UserId and access_token from UserAuth; the expected values come
            // from users.json.
            UserAuth.access_token = (string)root["extraInfo"]["token"];
            Assert.True(bbtPublic.PublicClass.Get_LoginInfo());
            Assert.Equal((string)teacher["cityName"], LoginInfo.userInfo["cityName"].ToString());
            Assert.Equal((string)teacher["userName"], LoginInfo.UserName);
            Assert.Equal((string)teacher["eduConfList"][0]["volumeId"], LoginInfo.volumeId);
            Assert.Equal((string)teacher["classIds"][0], (string)LoginInfo.classList[0]["ClassId"]);
            UserItemsClass.GetUserItems(LoginInfo.UserId);
            // Compared with the fixture's items list, so the assertion holds whether or not
            // PadHuDong is granted.
            Assert.Equal(teacher["items"].Any(i => (string)i == UserItemsClass.PadHuDong), UserItemsClass.IsItemsHave(UserItemsClass.PadHuDong));
            Assert.False(UserItemsClass.IsItemsHave("NoSuchItem"));

            // an unknown user, an unknown path and no server at all
            UserAuth.UserId = "nobody";
            UserAuth.access_token = null;
            // With no token and an unknown user, Get_LoginInfo returns false.
            Assert.False(bbtPublic.PublicClass.Get_LoginInfo());
            // A missing endpoint and a refused connection on port 1 both come back as "01".
            Assert.Equal("01", helper.GetData(ServerConfig.ServerAddress + "/NoSuchEndpoint"));
            Assert.Equal("01", helper.PostData_test("http://127.0.0.1:1/SERVER_verifyLogin", "flag=1"));
        }

        [Fact]
        public void Server_UploadThenDownloadThroughDetailAndStatistics()
        {
            UseServer();
            LoginInfo.UserId = "teacher01";
            // The grade in CourseInfo, G07, is what Get_ResDetail reads back below.
            LoginInfo.CourseInfo = new JObject { ["versionId"] = "V01", ["gradeId"] = "G07", ["courseId"] = "K01", ["articleId"] = "CL0111" };
            string file = Path.Combine(dir, "板书.txt");
            File.WriteAllText(file, "春 朗读");
            byte[] answer;
            // The server's answer comes back through the out parameter; resName is the file name
            // without its extension.
            Assert.True(FileUploader.upload(file, "板书.txt", "3", "1", out answer));
            JObject uploaded = JObject.Parse(Encoding.UTF8.GetString(answer));
            Assert.Equal("板书", (string)uploaded["resName"]);

            string message = "";
            string url = RecDetailClass.Get_ResFilePath((string)uploaded["resourceId"], "1", ref message);
            Assert.Equal("", message);
            // Downloads through the returned URL and gets the uploaded text back.
            Assert.Equal("春 朗读", new ServerHelper().GetData(url + "&op=download&useraAccount=teacher01"));
            Assert.Equal("G07", (string)RecDetailClass.Get_ResDetail((string)uploaded["resourceId"], "1")["GradeId"]);
            // An unknown resource gives an empty URL and a non-empty message.
            Assert.Equal("", RecDetailClass.Get_ResFilePath("NoSuchRes", "1", ref message));
            Assert.NotEqual("", message);

            FunctionStatistic.Function_Action("SK_0042", "二维码登录", "1");
            // The statistic is written to the server's statistics.json.
            Assert.Contains("SK_0042", File.ReadAllText(Path.Combine(server.DataDir, "statistics.json")));
        }

        [Fact]
        public void Server_RefusedUploadFails()
        {
            // the server answers HTTP 200 with code "500" for an unknown user
            UseServer();
            LoginInfo.UserId = "nobody";
            string file = Path.Combine(dir, "录屏.mp4");
            File.WriteAllBytes(file, new byte[16]);
            byte[] answer;
            // upload returns false for code 500 in a 200 response, but answer still holds the
            // body.
            Assert.False(FileUploader.upload(file, "录屏.mp4", "4", "1", out answer));
            Assert.Equal("500", (string)JObject.Parse(Encoding.UTF8.GetString(answer))["code"]);
        }

        [Fact]
        public void UpdateThread_checkVersion_AgainstTheServersInstallers()
        {
            UseServer();
            string update = Path.Combine(server.DataDir, "update");
            // Empties the update folder so that no installer is offered.
            foreach (string f in Directory.GetFiles(update))
            {
                File.Delete(f);
            }
            // With no installer, checkVersion gives False and serverVersion is empty.
            Assert.Equal("False ", CheckVersion());
            File.WriteAllBytes(Path.Combine(update, "zalveza_update_99.0.0.0.exe"), new byte[16]);
            Assert.Equal("True 99.0.0.0", CheckVersion());
        }

        /// <summary>UpdateThread.checkVersion and the server version it read, run in a domain whose base directory ends
        /// with a separator as the program's does (the test host's does not).</summary>
        private static string CheckVersion()
        {
            // A separate AppDomain has its own copy of the statics, and its ApplicationBase ends
            // with a separator.
            AppDomain domain = AppDomain.CreateDomain("update", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar
            });
            try
            {
                // Statics are not shared between domains, so the address is passed with SetData
                // and set inside the callback.
                domain.SetData("address", ServerConfig.ServerAddress);
                domain.DoCallBack(() =>
                {
                    ServerConfig.ServerAddress = (string)AppDomain.CurrentDomain.GetData("address");
                    // The result comes back the same way, as a string in the domain's data.
                    AppDomain.CurrentDomain.SetData("result", UpdateThread.checkVersion() + " " + UpdateThread.serverVersion);
                });
                return (string)domain.GetData("result");
            }
            finally
            {
                // Unloading discards the domain's statics, so each call starts fresh.
                AppDomain.Unload(domain);
            }
        }
    }
}
