// Stand-in for the platform server (see Program.cs): login (encrypted and signed request), QR
// login, the user record, user items, the password pages, the update files and the "尚课云" jump.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static PlatformServer.H;

namespace PlatformServer;

public static class Account
{
    /// <summary>Login tokens handed out: token -> account.</summary>
    static readonly Dictionary<string, string> Tokens = new();
    /// <summary>QR sessions: sessionId -> account that confirmed it ("" while waiting).</summary>
    static readonly Dictionary<string, string> Qr = new();
    static JsonObject App => Db.O("app");

    /// <summary>open189_sign DoSignature: MD5 of "k1=v1&amp;k2=v2" (ordinal key order) + "&amp;appSecret=" + secret.</summary>
    public static string Sign(IDictionary<string, string> p) =>
        Md5(string.Join("&", p.OrderBy(k => k.Key, StringComparer.Ordinal).Select(k => k.Key + "=" + k.Value)) + "&appSecret=" + S(App, "appSecret"));

    public static JsonObject User(string account) => account == "" ? null : Db.Get("users", "userAccount", account);

    /// <summary>The user of the request: its userAccount field, else its login token (header "token").</summary>
    public static JsonObject Caller(Req r) =>
        User(r["userAccount"] is var a && a != "" ? a : Tokens.GetValueOrDefault(r.Ctx.Request.Headers["token"] ?? "", ""));

    static bool PasswordOk(JsonObject u, string md5) => u != null && S(u, "password") == md5.ToLowerInvariant();

    static JsonObject Auth(JsonObject u)
    {
        string token = Id();
        Tokens[token] = S(u, "userAccount");
        var o = Pick(u, "userHeadUrl", "userName", "userAccount", "userRole", "userType");
        (o["openId"], o["token"], o["refresh_token"], o["version"]) = (S(u, "userId"), token, Id(), S(App, "version"));
        o["expire_time"] = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss");
        return o;
    }

    /// <summary>paramsJson = hex of DES-CBC/PKCS7 (key = IV = first 8 bytes of the secret) of {appId, loginName, password, sign}.</summary>
    static JsonNode Login(Req r)
    {
        JsonObject p;
        try
        {
            byte[] key = Encoding.UTF8.GetBytes(S(App, "appSecret")).Concat(Enumerable.Repeat((byte)'0', 8)).Take(8).ToArray();
            using var des = DES.Create();
            des.Key = key;
            p = JsonNode.Parse(Encoding.UTF8.GetString(des.DecryptCbc(Convert.FromHexString(r["paramsJson"]), key))).AsObject();
        }
        catch (Exception) { p = null; }
        var u = User(S(p, "loginName"));
        var signed = new Dictionary<string, string> { ["appId"] = S(p, "appId"), ["loginName"] = S(p, "loginName"), ["password"] = S(p, "password") };
        string msg = p == null ? "请求参数无法解密" : S(p, "appId") != S(App, "appId") ? "应用标识错误"
            : !Sign(signed).Equals(S(p, "sign"), StringComparison.OrdinalIgnoreCase) ? "签名错误"
            : !PasswordOk(u, S(p, "password")) ? "用户名或密码错误" : null;
        return msg != null ? new JsonObject { ["status"] = "1", ["msg"] = msg } : new JsonObject { ["status"] = "0", ["msg"] = "登录成功", ["extraInfo"] = Auth(u) };
    }

    /// <summary>QR login: flag=1 opens a session, flag=2 confirms it (the phone), flag=3 polls it (waits up to 1 s).</summary>
    static JsonNode VerifyLogin(Req r)
    {
        string sid = r["sessionId"];
        if (r["flag"] == "1") { Qr[sid = Id()] = ""; return Ok(sid); }
        if (!Qr.ContainsKey(sid)) return Fail("二维码已失效");
        if (r["flag"] == "2")
        {
            if (!PasswordOk(User(r["userAccount"]), r["password"])) return Fail("用户名或密码错误");
            Qr[sid] = r["userAccount"];
            Monitor.PulseAll(Db.Gate);
            return Ok();
        }
        if (Qr[sid] == "") Monitor.Wait(Db.Gate, 1000);
        if (Qr[sid] == "") return Fail("等待扫码", "201");
        var u = User(Qr[sid]);
        Qr.Remove(sid);
        return Ok(Auth(u));
    }

    /// <summary>PublicClass.Get_LoginInfo: the user record, courses and classes.</summary>
    static JsonNode LoginInfo(Req r)
    {
        var u = Caller(r);
        if (u == null) return Fail("用户不存在");
        var info = u.DeepClone().AsObject();
        foreach (var k in new[] { "password", "items", "classIds", "eduConfList" }) info.Remove(k);
        return Ok(new JsonObject { ["userInfo"] = info, ["eduConfList"] = u["eduConfList"]?.DeepClone() ?? new JsonArray(), ["classList"] = Classes(u) });
    }

    /// <summary>The user's classes as LoginInfo.classList: ClassId, ClassName, GradeId, GradeName, ClassCircleId.</summary>
    public static JsonArray Classes(JsonObject u) =>
        Arr(Db.Rows("classes").Where(c => Items(u, "classIds").Contains(S(c, "ClassId"))), "ClassId", "ClassName", "GradeId", "GradeName", "ClassCircleId");

    static List<string> Items(JsonObject u, string k) => (u?[k] as JsonArray)?.Select(x => x.ToString()).ToList() ?? [];

    /// <summary>Weak-password page (flag=1, newPassword = base64 of the current password) and its change form (flag=2).</summary>
    static JsonNode RePassword(Req r)
    {
        var u = User(r["UserAccount"]);
        string cur = r["flag"] == "2" ? r["oldPassword"] : r["newPassword"], plain;
        try { plain = Encoding.UTF8.GetString(Convert.FromBase64String(cur.Replace(' ', '+'))); } catch (Exception) { plain = ""; }
        if (!PasswordOk(u, Md5(plain))) return r.Html("修改密码", "<p>账号或原密码错误</p>");
        if (r["flag"] != "2")
            return r.Html("修改密码", "<form method=\"post\"><input type=\"hidden\" name=\"flag\" value=\"2\"><input type=\"hidden\" name=\"UserAccount\" value=\"" +
                Enc(r["UserAccount"]) + "\"><input type=\"hidden\" name=\"oldPassword\" value=\"" + Enc(cur) + "\">新密码 <input type=\"password\" name=\"password\"> <button>确定</button></form>");
        if (r["password"].Length < 8) return r.Html("修改密码", "<p>新密码至少 8 位</p>");
        u["password"] = Md5(r["password"]);
        Db.Save("users");
        return r.Html("修改密码", "<p>密码已修改</p>");
    }

    /// <summary>Installers in data/update, named zalveza_update_&lt;version&gt;.exe, newest first.</summary>
    static (string name, Version v)[] Installers() =>
        (Directory.Exists(Path.Combine(Db.Dir, "update")) ? Directory.GetFiles(Path.Combine(Db.Dir, "update"), "zalveza_update_*.exe") : [])
            .Select(f => (Path.GetFileName(f), Version.TryParse(Path.GetFileNameWithoutExtension(f)[15..], out var v) ? v : null))
            .Where(x => x.Item2 != null).OrderByDescending(x => x.Item2).ToArray();

    /// <summary>/shangk/update/updateconfig.xml (built from the newest installer) and the installer files.</summary>
    public static JsonNode Update(Req r)
    {
        string name = Path.GetFileName(r.Path), path = Path.Combine(Db.Dir, "update", name);
        if (name == "updateconfig.xml")
        {
            var (n, v) = Installers().FirstOrDefault();
            return r.Reply("text/xml; charset=utf-8", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<update>" + (n == null ? "" :
                "<setupfile version=\"" + v + "\" name=\"" + n + "\"><file size=\"" + new FileInfo(Path.Combine(Db.Dir, "update", n)).Length + "\" /></setupfile>") + "</update>\n"));
        }
        return File.Exists(path) ? r.Reply("application/octet-stream", File.ReadAllBytes(path), name) : Fail("文件不存在", "404");
    }

    /// <summary>"尚课云": a token for the cloud site when the user has the item SkyCloud.</summary>
    static JsonNode SkyLogin(Req r)
    {
        var u = User(r["userAccount"]);
        if (!PasswordOk(u, Md5(r["passWord"]))) return Fail("用户名或密码错误", "1");
        if (!Items(u, "items").Contains("SkyCloud")) return new JsonObject { ["code"] = "0", ["msg"] = "用户未订购该产品" };
        var a = Auth(u);
        return new JsonObject { ["code"] = "0", ["msg"] = "成功", ["result"] = new JsonObject { ["token"] = S(a, "token"), ["openId"] = S(a, "openId") } };
    }

    public static void Add(Dictionary<string, Func<Req, JsonNode>> m)
    {
        m["/SERVER_USER_LOGIN"] = Login;
        m["/SERVER_verifyLogin"] = VerifyLogin;
        m["/Get_LoginInfo"] = LoginInfo;
        m["/GetUserItems"] = r => Caller(r) is { } u ? Ok(new JsonArray(Items(u, "items").Select(i => (JsonNode)new JsonObject { ["itemCode"] = i }).ToArray())) : Fail("用户不存在");
        m["/Del_LoginCode"] = r => Db.Remove("logincodes", c => S(c, "loginCode") == r["loginCode"]) > 0 ? Ok() : Fail("登录码不存在");
        m["/bbtclient/loginregx.html"] = r => new JsonObject { ["regx"] = S(App, "loginRegx") };
        m["/personal/repassword.action"] = RePassword;
        m["/SERVER_ForgetPass"] = r => r.Html("找回密码", "<p>请联系学校管理员重置密码。</p>");
        m["/shangk/shangk.html"] = r => r.Html("尚课 下载", string.Concat(Installers().Take(1).Select(i => "<a href=\"/shangk/update/" + i.name + "\">下载 " + i.v + "</a>")));
        m["/SKY_returnLogin_URL"] = SkyLogin;
        m["/SKY_getLogin_URL"] = r => r.Html("尚课云", User(Tokens.GetValueOrDefault(r["token"], "")) is { } u && S(u, "userId") == r["userId"]
            ? "<p>欢迎您，" + Enc(S(u, "userName")) + "</p>" : "<p>登录已失效，请从客户端重新进入。</p>");
    }
}
