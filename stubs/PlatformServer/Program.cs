// Stand-in for the platform server of the zalveza client: a small replacement written for this
// project from the client's calls. HTTP on 127.0.0.1:<port> (HttpListener), data in plain JSON
// files of <dataFolder>, uploaded files in <dataFolder>/files. Start: PlatformServer <port> <dataFolder>.
// Every endpoint is served at "/<ServerConfig property name>" (see the endpoint list in README.md).
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PlatformServer;

/// <summary>One request: query, form or multipart fields in F, a JSON body in J.</summary>
public class Req
{
    public HttpListenerContext Ctx;
    public string Path;
    public readonly Dictionary<string, string> F = new(StringComparer.OrdinalIgnoreCase);
    public JsonObject J;
    public string FileName;
    public byte[] FileData;

    /// <summary>A field from the form/query, else from the JSON "Params", else from the JSON root; "" when absent.</summary>
    public string this[string k] => F.TryGetValue(k, out var v) ? v : H.S(J?["Params"], k) is var p && p != "" ? p : H.S(J, k);

    /// <summary>"http://host:port" as the client reached the server.</summary>
    public string Base => Ctx.Request.Url.GetLeftPart(UriPartial.Authority);

    /// <summary>A non-JSON answer, written once the handler is done (outside the data lock).</summary>
    public (string type, byte[] data, string name)? Out;
    public JsonNode Reply(string type, byte[] data, string fileName = null) { Out = (type, data, fileName); return null; }

    public JsonNode Html(string title, string body) =>
        Reply("text/html; charset=utf-8", Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"><meta charset=\"utf-8\"><title>" +
            WebUtility.HtmlEncode(title) + "</title></head><body><h2>" + WebUtility.HtmlEncode(title) + "</h2>" + body + "</body></html>"));
}

/// <summary>Small helpers shared by the handlers.</summary>
public static class H
{
    public static readonly JsonSerializerOptions Opts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static readonly JsonSerializerOptions Pretty = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

    /// <summary>String value of o[k]; "" when missing.</summary>
    public static string S(JsonNode o, string k) => (o as JsonObject)?[k]?.ToString() ?? "";
    public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    public static string Id() => Guid.NewGuid().ToString("N");
    public static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();
    public static string Enc(string s) => WebUtility.HtmlEncode(s ?? "");

    /// <summary>{"code":"200","msg":..,"result":..}: the envelope of the form endpoints.</summary>
    public static JsonObject Ok(JsonNode result = null, string msg = "成功") => new() { ["code"] = "200", ["msg"] = msg, ["result"] = result };
    public static JsonObject Fail(string msg, string code = "500") => new() { ["code"] = code, ["msg"] = msg };
    /// <summary>{"Status":"0","Msg":..,"Result":..}: the envelope of the JSON endpoints.</summary>
    public static JsonObject StOk(JsonNode result = null) => new() { ["Status"] = "0", ["Msg"] = "成功", ["Result"] = result };
    public static JsonObject StFail(string msg) => new() { ["Status"] = "1", ["Msg"] = msg };

    /// <summary>A record of the named request fields ("" when absent).</summary>
    public static JsonObject Rec(Req r, params string[] keys) => new(keys.Select(k => KeyValuePair.Create(k, (JsonNode)r[k])));

    /// <summary>Copies of the records (see Pick).</summary>
    public static JsonArray Arr(IEnumerable<JsonObject> rows, params string[] keys) => new(rows.Select(o => (JsonNode)Pick(o, keys)).ToArray());

    /// <summary>A copy of the record with only the named keys ("" when missing), or all keys when none are named.</summary>
    public static JsonObject Pick(JsonObject o, params string[] keys) =>
        keys.Length == 0 ? o.DeepClone().AsObject() : new(keys.Select(k => KeyValuePair.Create(k, o?[k]?.DeepClone() ?? (JsonNode)"")));

    /// <summary>The record table[key == r[field]] changed by f (an error text, or null when done) and saved.</summary>
    public static JsonNode Change(Req r, string table, string key, string field, Func<JsonObject, string> f)
    {
        var o = r[field] == "" ? null : Db.Get(table, key, r[field]);
        string err = o == null ? "记录不存在" : f(o);
        if (err != null) return Fail(err);
        Db.Save(table);
        return Ok();
    }

    public static void ParseForm(string s, Dictionary<string, string> d)
    {
        foreach (var p in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
            d[Dec(p.Split('=')[0])] = p.Contains('=') ? Dec(p[(p.IndexOf('=') + 1)..]) : "";
    }

    static string Dec(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    static int IndexOf(byte[] a, string b, int from) { int k = a.AsSpan(from).IndexOf(Encoding.UTF8.GetBytes(b)); return k < 0 ? -1 : k + from; }

    static string Attr(string head, string a) { var m = Regex.Match(head, "\\b" + a + "=\"([^\"]*)\"", RegexOptions.IgnoreCase); return m.Success ? m.Groups[1].Value : null; }

    /// <summary>multipart/form-data: text parts into r.F, the file part into r.FileName/r.FileData.</summary>
    public static void ParseMultipart(Req r, byte[] body, string boundary)
    {
        string sep = "--" + boundary.Trim('"');
        for (int pos = IndexOf(body, sep, 0), next; pos >= 0; pos = next)
        {
            int start = pos + sep.Length, head = IndexOf(body, "\r\n\r\n", start);
            next = IndexOf(body, sep, start);
            if (next < 0 || head < 0 || head > next) break;
            string h = Encoding.UTF8.GetString(body, start, head - start), name = Attr(h, "name"), file = Attr(h, "filename");
            int from = head + 4, len = Math.Max(0, next - 2 - from);
            if (file != null) (r.FileName, r.FileData) = (Path.GetFileName(file.Replace('\\', '/')), body.AsSpan(from, len).ToArray());
            else if (name != null) r.F[name] = Encoding.UTF8.GetString(body, from, len);
        }
    }
}

/// <summary>The JSON files of the data folder, kept in memory and written back on change.</summary>
public static class Db
{
    public static readonly object Gate = new();
    public static string Dir;
    static readonly Dictionary<string, JsonNode> cache = new();

    static string P(string n) => Path.Combine(Dir, n + ".json");
    static JsonNode Load(string n, Func<JsonNode> empty) => cache.TryGetValue(n, out var v) ? v : cache[n] = File.Exists(P(n)) ? JsonNode.Parse(File.ReadAllText(P(n))) : empty();

    public static JsonArray T(string n) => (JsonArray)Load(n, () => new JsonArray());
    public static JsonObject O(string n) => (JsonObject)Load(n, () => new JsonObject());
    public static IEnumerable<JsonObject> Rows(string n) => T(n).OfType<JsonObject>();
    public static JsonObject Get(string n, string k, string v) => Rows(n).FirstOrDefault(o => H.S(o, k) == v);
    public static void Save(string n) => File.WriteAllText(P(n), cache[n].ToJsonString(H.Pretty));
    public static void Add(string n, JsonObject o) { T(n).Add(o); Save(n); }

    public static int Remove(string n, Func<JsonObject, bool> f)
    {
        var del = Rows(n).Where(f).ToList();
        foreach (var d in del) T(n).Remove(d);
        if (del.Count > 0) Save(n);
        return del.Count;
    }

    public static string FilePath(string id) => Path.Combine(Dir, "files", Path.GetFileName(id));
}

public static class Program
{
    static readonly Dictionary<string, Func<Req, JsonNode>> Routes = new(StringComparer.OrdinalIgnoreCase);

    public static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port)) { Console.Error.WriteLine("usage: PlatformServer <port> <dataFolder>"); return 2; }
        Db.Dir = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(Path.Combine(Db.Dir, "files"));
        Account.Add(Routes);
        Lessons.Add(Routes);
        Files.Add(Routes);
        Quiz.Add(Routes);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Console.WriteLine("PlatformServer listening on http://127.0.0.1:" + port + "/ with data in " + Db.Dir);
        Console.Out.Flush();
        while (true)
        {
            var ctx = listener.GetContext();
            Task.Run(() => Serve(ctx));
        }
    }

    static async Task Serve(HttpListenerContext ctx)
    {
        try
        {
            string raw = ctx.Request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            var r = new Req { Ctx = ctx, Path = Uri.UnescapeDataString(q < 0 ? raw : raw[..q]) };
            if (r.Path.StartsWith("/ws/"))
            {
                await Quiz.Relay(ctx, r.Path.Split('/', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray());
                return;
            }
            if (q >= 0) H.ParseForm(raw[(q + 1)..], r.F);
            byte[] body;
            using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = ctx.Request.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b > 0) H.ParseMultipart(r, body, type[(b + 9)..]);
            else if (body.Length > 0)
            {
                string text = Encoding.UTF8.GetString(body).Trim();
                if (text.StartsWith("{")) r.J = JsonNode.Parse(text) as JsonObject;
                else H.ParseForm(text, r.F);
            }
            Func<Req, JsonNode> handler = Routes.TryGetValue(r.Path, out var h) ? h
                : r.Path.StartsWith("/SERVER_RES_VIEW2") ? Files.View
                : r.Path.StartsWith("/shangk/update/") ? Account.Update
                : r.Path.StartsWith("/tools/") ? Files.ToolZip : null;
            JsonNode result = H.Fail("没有这个接口: " + r.Path, "404");
            if (handler != null) lock (Db.Gate) result = handler(r);
            if (r.Out is var (t, d, n)) Write(ctx, 200, t, d, n);
            else Send(ctx, H.S(result, "code") == "404" ? 404 : 200, result);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ctx.Request.RawUrl + ": " + ex);
            try { Send(ctx, 500, H.Fail(ex.Message)); } catch { }
        }
    }

    static void Send(HttpListenerContext ctx, int status, JsonNode json) => Write(ctx, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToJsonString(H.Opts)));

    static void Write(HttpListenerContext ctx, int status, string type, byte[] data, string fileName = null)
    {
        var res = ctx.Response;
        (res.StatusCode, res.ContentType, res.ContentLength64) = (status, type, data.Length);
        if (fileName != null) res.AddHeader("Content-Disposition", "attachment; filename=\"" + Uri.EscapeDataString(fileName) + "\"");
        res.OutputStream.Write(data, 0, data.Length);
        res.Close();
    }
}
