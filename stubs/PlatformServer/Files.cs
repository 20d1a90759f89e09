// Stand-in for the platform server (see Program.cs): uploaded files and the resource library
// (uploads, downloads, details, "my resources", cloud disk, cloud resources, praise, download
// limit, preview page), the school cloud host, shares, usage statistics, the tool list and the tool downloads.
using System.IO.Compression;
using System.Text.Json.Nodes;
using static PlatformServer.H;

namespace PlatformServer;

public static class Files
{
    /// <summary>A resource record as answered: the stored fields plus DownloadUrl.</summary>
    static JsonObject View(Req r, JsonObject res)
    {
        var o = res.DeepClone().AsObject();
        o.Remove("Md5");
        o["DownloadUrl"] = r.Base + "/download?id=" + S(res, "ResId");
        return o;
    }

    static JsonArray Views(Req r, IEnumerable<JsonObject> rows) => new(rows.Select(x => (JsonNode)View(r, x)).ToArray());

    static JsonObject Res(string id) => id == "" ? null : Db.Get("resources", "ResId", id);

    static string Md5(byte[] d) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(d));
    static void Inc(JsonObject o, string k) => o[k] = (int.TryParse(S(o, k), out var n) ? n + 1 : 1).ToString();

    /// <summary>FileUploader (library) and SERVER_diskUpload (disk): keeps the file as a resource. The same
    /// library file twice gives the plain-text refusal.</summary>
    static JsonNode Upload(Req r, bool disk)
    {
        if (Account.User(r["userAccount"]) == null) return Fail("用户不存在");
        if (r.FileData == null || string.IsNullOrEmpty(r.FileName)) return Fail("没有收到文件");
        string md5 = Md5(r.FileData);
        if (!disk && Db.Rows("resources").Any(x => S(x, "UserAccount") == r["userAccount"] && S(x, "Disk") != "1" && S(x, "Md5") == md5 &&
                S(x, "ResName") == Path.GetFileNameWithoutExtension(r.FileName)))
            return r.Reply("text/plain; charset=utf-8", System.Text.Encoding.UTF8.GetBytes("您已上传过此文件，请勿重复上传！"));
        string id = Id(), url = r.Base + "/download?id=" + id;
        File.WriteAllBytes(Db.FilePath(id), r.FileData);
        var rec = new JsonObject
        {
            ["ResId"] = id, ["ResName"] = Path.GetFileNameWithoutExtension(r.FileName), ["ExtName"] = Path.GetExtension(r.FileName).TrimStart('.'),
            ["ResSize"] = r.FileData.Length.ToString(), ["ResourceType"] = r["resourceType"], ["UserAccount"] = r["userAccount"],
            ["GradeId"] = r["gradeId"], ["CourseId"] = r["courseId"] != "" ? r["courseId"] : r["coursesId"], ["VersionId"] = r["versionId"],
            ["CourseListId"] = r["courseListId"], ["ResourceFrom"] = "1", ["IsPublic"] = r["isPublic"], ["Disk"] = disk ? "1" : "0",
            ["Md5"] = md5, ["CreateTime"] = Now(), ["PraiseCount"] = "0", ["DownloadCount"] = "0",
        };
        Db.Add("resources", rec);
        return new JsonObject
        {
            ["code"] = "200", ["msg"] = "上传成功", ["resourceId"] = S(rec, "ResId"), ["resName"] = S(rec, "ResName"),
            ["extensionName"] = S(rec, "ExtName"), ["size"] = S(rec, "ResSize"), ["url"] = url, ["downloadUrl"] = url, ["iconUrl"] = "",
        };
    }

    static JsonNode Download(Req r)
    {
        var res = Res(r["id"]);
        if (res == null || !File.Exists(Db.FilePath(S(res, "ResId")))) return Fail("资源不存在", "404");
        if (r["op"] == "download") { Inc(res, "DownloadCount"); Db.Save("resources"); }
        string ext = S(res, "ExtName").ToLowerInvariant(), type = ext switch
        {
            "mp4" => "video/mp4", "mp3" => "audio/mpeg", "txt" => "text/plain; charset=utf-8", "pdf" => "application/pdf",
            "jpg" or "jpeg" or "png" or "gif" or "bmp" => "image/" + ext.Replace("jpg", "jpeg"), _ => "application/octet-stream",
        };
        return r.Reply(type, File.ReadAllBytes(Db.FilePath(S(res, "ResId"))), S(res, "ResName") + (ext == "" ? "" : "." + ext));
    }

    static bool InMyRes(string acct, string id) => Db.Rows("myres").Any(m => S(m, "userAccount") == acct && S(m, "ResId") == id);

    static IEnumerable<JsonObject> Filter(Req r, IEnumerable<JsonObject> rows)
    {
        var types = r["resourceType"].Split('|', StringSplitOptions.RemoveEmptyEntries);
        rows = rows.Where(x => (r["courseListId"] == "" || S(x, "CourseListId") == r["courseListId"]) &&
            (types.Length == 0 || types.Contains(S(x, "ResourceType"))) && S(x, "ResName").Contains(r["resName"]));
        int limit = int.TryParse(r["limit"], out var l) && l > 0 ? l : 1000, page = int.TryParse(r["pageNum"], out var p) && p > 0 ? p : 1;
        return rows.OrderByDescending(x => S(x, "CreateTime")).Skip((page - 1) * limit).Take(limit);
    }

    /// <summary>"My resources": the user's own uploads and the resources the user added.</summary>
    static JsonNode MyRes(Req r)
    {
        string acct = r["userAccount"];
        if (acct == "") acct = Db.Rows("users").Where(u => S(u, "userId") == r["userId"]).Select(u => S(u, "userAccount")).FirstOrDefault() ?? "";
        var rows = Db.Rows("resources").Where(x => S(x, "Disk") != "1" && (S(x, "UserAccount") == acct || InMyRes(acct, S(x, "ResId"))));
        return StOk(Views(r, Filter(r, rows)));
    }

    static JsonNode AddMyRes(Req r)
    {
        if (Account.User(r["userAccount"]) == null || Res(r["resId"]) == null) return StFail("用户或资源不存在");
        if (InMyRes(r["userAccount"], r["resId"])) return StFail("资源已在我的资源中");
        Db.Add("myres", new JsonObject { ["userAccount"] = r["userAccount"], ["ResId"] = r["resId"], ["CourseListId"] = r["articleId"], ["flag"] = r["flag"], ["resFrom"] = r["resFrom"], ["time"] = Now() });
        return StOk();
    }

    /// <summary>Removes a resource from "my resources"; the user's own upload is deleted with its file.</summary>
    static JsonNode DelMyRes(Req r)
    {
        string acct = r["userAccount"], id = r["resId"];
        if (acct == "" || id == "") return StFail("缺少 userAccount 或 resId");
        Db.Remove("myres", m => S(m, "userAccount") == acct && S(m, "ResId") == id);
        if (Db.Remove("resources", x => S(x, "ResId") == id && S(x, "UserAccount") == acct) > 0) File.Delete(Db.FilePath(id));
        return StOk();
    }

    /// <summary>Public resources of the platform (cloud resources, recommendations); resFrom (1 平台, 2 区域, 3 校本) filters on ResourceFrom.</summary>
    static JsonNode CloudRes(Req r)
    {
        var rows = Db.Rows("resources").Where(x => S(x, "IsPublic") == "1" && S(x, "Disk") != "1" &&
            (r["gradeId"] == "" || S(x, "GradeId") == r["gradeId"]) && (r["courseId"] == "" || S(x, "CourseId") == r["courseId"]) &&
            (r["versionId"] == "" || S(x, "VersionId") == r["versionId"]) && (r["resFrom"] == "" || S(x, "ResourceFrom") == r["resFrom"]));
        var o = StOk(Views(r, Filter(r, rows)));
        o["Total"] = rows.Count().ToString();
        return o;
    }

    static JsonNode Praise(Req r)
    {
        var res = Res(r["ResourceId"]);
        if (res == null) return StFail("资源不存在");
        if (Db.Rows("praises").Any(p => S(p, "ResourceId") == r["ResourceId"] && S(p, "userAccount") == r["PraiseUserAccount"])) return StFail("您已点过赞");
        Db.Add("praises", new JsonObject { ["ResourceId"] = r["ResourceId"], ["userAccount"] = r["PraiseUserAccount"], ["time"] = Now() });
        Inc(res, "PraiseCount");
        Db.Save("resources");
        return StOk();
    }

    /// <summary>Download check: at most downCount downloads a day per user.</summary>
    static JsonNode DownloadTimes(Req r)
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        int max = int.TryParse(r["downCount"], out var m) ? m : 50;
        if (Res(r["resId"]) == null) return Fail("资源不存在");
        if (Db.Rows("downloads").Count(d => S(d, "userAccount") == r["userAccount"] && S(d, "time").StartsWith(today)) >= max)
            return Fail("今日下载次数已用完（每天 " + max + " 次）");
        Db.Add("downloads", new JsonObject { ["userAccount"] = r["userAccount"], ["resId"] = r["resId"], ["time"] = Now() });
        return Ok();
    }

    /// <summary>Preview page: SERVER_RES_VIEW2 + resId + "&amp;userAccount=..." (the id follows the path) or ?resId=.</summary>
    public static JsonNode View(Req r)
    {
        string id = r.Path["/SERVER_RES_VIEW2".Length..].Split('&')[0];
        var res = Res(id != "" ? id : r["resId"]);
        if (res == null) return r.Html("资源预览", "<p>资源不存在</p>");
        string url = r.Base + "/download?id=" + S(res, "ResId"), ext = S(res, "ExtName").ToLowerInvariant();
        return r.Html(S(res, "ResName"), ext is "mp4" or "mp3" or "wma" or "flv" ? "<video src=\"" + url + "\" controls autoplay></video>"
            : "<iframe src=\"" + url + "\" width=\"100%\" height=\"600\"></iframe><p><a href=\"" + url + "\">下载</a></p>");
    }

    /// <summary>Cloud-host upload: ciphertext must be the signature of {fileName}.</summary>
    static JsonNode CloudHostUpload(Req r)
    {
        if (r.FileData == null) return Fail("没有收到文件");
        if (!string.Equals(r["ciphertext"], Account.Sign(new Dictionary<string, string> { ["fileName"] = r.FileName }), StringComparison.OrdinalIgnoreCase))
            return Fail("签名错误", "401");
        string id = "ch_" + Id();
        File.WriteAllBytes(Db.FilePath(id), r.FileData);
        Db.Add("cloudhost", new JsonObject { ["id"] = id, ["schoolId"] = r["custId"], ["fileName"] = r.FileName, ["size"] = r.FileData.Length.ToString(), ["userAccount"] = r["userAccount"], ["time"] = Now() });
        return Ok(null, "上传成功");
    }

    /// <summary>Stores a share of a resource or package with classes (classId: a comma list of known ClassId or ClassCircleId).</summary>
    public static JsonNode Share(Req r, string type)
    {
        var ids = r["classId"].Split(',', StringSplitOptions.RemoveEmptyEntries);
        if (ids.Length == 0 || ids.Any(i => !Db.Rows("classes").Any(c => S(c, "ClassId") == i || S(c, "ClassCircleId") == i))) return Fail("班级不存在");
        return type != "package" && r["resourceId"] == "" ? Fail("缺少 resourceId") : Log(r, "shares", type);
    }

    /// <summary>A tool's downloadFile (tools/&lt;plugExename&gt;.zip): the simulation-lab stand-in beside the server
    /// (NobookApp.exe), zipped as &lt;plugExename&gt;.exe.</summary>
    public static JsonNode ToolZip(Req r)
    {
        var tool = Db.Get("tools", "downloadFile", r.Path.TrimStart('/'));
        string exe = Path.Combine(AppContext.BaseDirectory, "NobookApp.exe");
        if (tool == null || !File.Exists(exe)) return Fail("应用不存在", "404");
        using var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true)) zip.CreateEntryFromFile(exe, S(tool, "plugExename") + ".exe");
        return r.Reply("application/zip", ms.ToArray(), Path.GetFileName(r.Path));
    }

    /// <summary>Keeps the form fields sent as a record of the named table.</summary>
    static JsonNode Log(Req r, string table, string type = null)
    {
        var o = new JsonObject { ["type"] = type, ["time"] = Now() };
        foreach (var kv in r.F) o[kv.Key] = kv.Value;
        Db.Add(table, o);
        return Ok();
    }

    public static void Add(Dictionary<string, Func<Req, JsonNode>> m)
    {
        m["/FileUploader"] = r => Upload(r, false);
        m["/SERVER_diskUpload"] = r => Upload(r, true);
        m["/download"] = Download;
        m["/ResDetail"] = r => Res(r["resId"]) is { } res ? Ok(View(r, res)) : Fail("资源不存在");
        m["/SERVER_GET_MY_RES_URL"] = MyRes;
        m["/SERVER_ADD_MYRES_URL"] = AddMyRes;
        m["/SERVER_DEL_MYRES_URL"] = DelMyRes;
        m["/SERVER_selectDisk"] = r => StOk(Views(r, Filter(r, Db.Rows("resources").Where(x => S(x, "Disk") == "1" && S(x, "UserAccount") == r["userAccount"]))));
        m["/GetCloudRes"] = CloudRes;
        m["/SERVER_addPraise"] = Praise;
        m["/SERVER_addPraise_2"] = Praise;
        m["/SERVER_getDownloadTimes"] = DownloadTimes;
        // the school's cloud host is this server itself
        m["/SERVER_selectPort_URL"] = r => !Db.Rows("users").Any(u => S(u, "custId") == r["scSchoolId"]) ? Fail("学校未配置云主机")
            : Ok(new JsonObject { ["scIp"] = r.Ctx.Request.Url.Host, ["scPort"] = r.Ctx.Request.Url.Port.ToString() });
        m["/scClientInter/scUpload/UploadFile.action"] = CloudHostUpload;
        m["/SERVER_addResourceLog_URL"] = r => Log(r, "resourcelog");
        m["/SERVER_SHARE_RES_2"] = r => Share(r, "classCircle");
        m["/SERVER_SHARE_RES_LZWCLASS"] = r => Share(r, "class");
        m["/FunctionStatistic"] = r => Log(r, "statistics");
        m["/SERVER_getToolmainList"] = r => Ok(Db.T("tools").DeepClone());
    }
}
