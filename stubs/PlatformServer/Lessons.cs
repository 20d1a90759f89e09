// Stand-in for the platform server (see Program.cs): course chapter trees, lesson packages and
// their resources, homework, guided learning (导学) and the exercises of a package and their web editor.
using System.Text.Json.Nodes;
using static PlatformServer.H;

namespace PlatformServer;

public static class Lessons
{
    static readonly string[] PackKeys = { "packageId", "packageName", "userAccount", "courseListId", "versionId", "gradeId", "volumeId", "courseId", "f1" };
    static readonly string[] PackResKeys = { "packageResId", "packageId", "jyyResId", "resName", "resSize", "resType", "downloadUrl", "extName", "icoUrl", "userAccount", "resourceFrom", "dataSource" };

    /// <summary>Saves the chosen course and chapter as the user's first eduConfList entry.</summary>
    static JsonNode SaveCourse(Req r)
    {
        var u = Account.User(r["userAccount"]);
        var c = Db.Get("courses", "volumeId", r["volumeId"]);
        var ch = (c?["chapters"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(x => S(x, "CourseListId") == r["articleId"]);
        if (u == null || ch == null) return StFail("用户、教材或章节不存在");
        if (u["eduConfList"] is not JsonArray list) u["eduConfList"] = list = new JsonArray();
        if (list.Count == 0) list.Add(new JsonObject());
        foreach (var k in new[] { "gradeId", "gradeName", "courseId", "courseName", "versionId", "versionName", "volumeId", "volumeName" }) list[0][k] = S(c, k);
        list[0]["articleId"] = S(ch, "CourseListId");
        list[0]["articleName"] = S(ch, "CourseListName");
        Db.Save("users");
        return StOk();
    }

    /// <summary>Adds a record made of the request fields; idKey gets a new id when the request has none.</summary>
    static JsonObject New(Req r, string table, string idKey, string[] keys)
    {
        var o = Rec(r, keys);
        if (S(o, idKey) == "") o[idKey] = Id();
        o["createTime"] = Now();
        Db.Add(table, o);
        return o;
    }

    /// <summary>Marks a homework or guidance item as sent to the request's class.</summary>
    static string SendTo(JsonObject o, Req r, string sentFlag)
    {
        if (Db.Get("classes", "ClassId", r["classId"]) == null) return "班级不存在";
        if (o["classes"] is not JsonArray cl) o["classes"] = cl = new JsonArray();
        if (cl.Any(c => S(c, "classId") == r["classId"])) return "已发送到该班级";
        cl.Add(new JsonObject { ["classId"] = r["classId"], ["className"] = r["className"], ["sendTime"] = Now(), ["lessonId"] = r["lessonId"] });
        o[sentFlag] = "1";
        return null;
    }

    static JsonArray Classes(JsonObject o) => o["classes"] as JsonArray ?? new JsonArray();
    static JsonObject Work(Req r, string field = "workId") => Db.Get("homework", "workId", r[field]);
    static JsonObject Guide(string id) => Db.Get("guidance", "WORKDETAIL_ID", id);

    /// <summary>beike.Homework: JSON {workId?, packageId, userAccount, workTitle, workContent, details:[{workdetailId?, workTitle, workContent}]}.</summary>
    static JsonNode WorkSave(Req r)
    {
        if (r["packageId"] == "" || r["workTitle"] == "") return Fail("缺少 packageId 或 workTitle");
        var w = Work(r);
        if (w == null) Db.Add("homework", w = new JsonObject { ["workId"] = Id(), ["createTime"] = Now(), ["f1"] = "0", ["classes"] = new JsonArray() });
        foreach (var k in new[] { "packageId", "userAccount", "workTitle", "workContent" }) w[k] = r[k];
        var old = (w["details"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        var details = new JsonArray();
        foreach (var d in (r.J?["details"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            string id = S(d, "workdetailId");
            var prev = old.FirstOrDefault(o => S(o, "WORKDETAIL_ID") == id);
            details.Add(new JsonObject
            {
                ["WORKDETAIL_ID"] = id != "" ? id : Id(), ["WORK_NO"] = (details.Count + 1).ToString(), ["WORK_TITLE"] = S(d, "workTitle"),
                ["WORK_CONTENT"] = S(d, "workContent"), ["CREATE_TIME"] = prev != null ? S(prev, "CREATE_TIME") : Now(),
            });
        }
        w["details"] = details;
        Db.Save("homework");
        return Ok(new JsonObject { ["workId"] = S(w, "workId"), ["details"] = Arr(details.OfType<JsonObject>(), "WORKDETAIL_ID", "WORK_NO") });
    }

    /// <summary>CheckWork: each class the work went to, with its students and their hand-ins.</summary>
    static JsonNode WorkCheck(Req r)
    {
        var w = Work(r);
        if (w == null) return Fail("作业不存在");
        var res = Arr(Classes(w).OfType<JsonObject>());
        foreach (var c in res.OfType<JsonObject>())
            c["students"] = new JsonArray(Db.Rows("students").Where(s => S(s, "classId") == S(c, "classId")).Select(s =>
            {
                var sub = Db.Rows("homeworksubmit").FirstOrDefault(x => S(x, "workId") == S(w, "workId") && S(x, "userAccount") == S(s, "userAccount"));
                return (JsonNode)new JsonObject
                {
                    ["userAccount"] = S(s, "userAccount"), ["userName"] = S(s, "userName"), ["state"] = sub == null ? "0" : "1",
                    ["submitTime"] = S(sub, "submitTime"), ["content"] = S(sub, "content"),
                };
            }).ToArray());
        return Ok(res);
    }

    /// <summary>The student side (pads): a student hands in a homework sent to the student's class.</summary>
    static JsonNode WorkSubmit(Req r)
    {
        var w = Work(r);
        var s = Db.Get("students", "userAccount", r["userAccount"]);
        if (w == null || s == null || !Classes(w).Any(c => S(c, "classId") == S(s, "classId"))) return Fail("作业未发送给该学生");
        Db.Remove("homeworksubmit", x => S(x, "workId") == r["workId"] && S(x, "userAccount") == r["userAccount"]);
        Db.Add("homeworksubmit", new JsonObject { ["workId"] = r["workId"], ["userAccount"] = r["userAccount"], ["content"] = r["content"], ["submitTime"] = Now() });
        return Ok();
    }

    /// <summary>Learners: creates (no workdetailId) or edits a guidance item.</summary>
    static JsonNode GuideSave(Req r)
    {
        if (r["workPackageId"] == "" || r["workTitle"] == "") return Fail("缺少 workPackageId 或 workTitle");
        var g = Guide(r["workdetailId"]);
        if (g == null) Db.Add("guidance", g = new JsonObject { ["WORKDETAIL_ID"] = Id(), ["CREATE_TIME"] = Now(), ["F2"] = "0", ["classes"] = new JsonArray() });
        (g["workPackageId"], g["userAccount"], g["WORK_TITLE"], g["WORK_CONTENT"]) = (r["workPackageId"], r["userAccount"], r["workTitle"], r["workContent"]);
        Db.Save("guidance");
        return Ok(new JsonObject { ["WORKDETAIL_ID"] = S(g, "WORKDETAIL_ID") });
    }

    /// <summary>ExerciseEdit, the web exercise editor of BeikeMain (beike.Exercise): GET ?packageId&amp;userAccount (new) or
    /// ?examId (edit); the form POSTs the title and questions {exerId, type, answer, content, options one a line} (an empty
    /// question is dropped), "more" shows the editor again with a blank question, else the page calls window.external.Finished().</summary>
    static JsonNode ExerciseEdit(Req r)
    {
        var e = r["examId"] == "" ? null : Db.Get("exams", "examId", r["examId"]);
        if (e == null && (r["examId"] != "" || Db.Get("packages", "packageId", r["packageId"]) == null)) return r.Html("习题", "<p>习题或备课包不存在</p>");
        string err = "";
        if (r.Ctx.Request.HttpMethod == "POST")
        {
            var exers = new JsonArray();
            for (int i = 0; r.F.ContainsKey("content" + i); i++)
            {
                if (r["content" + i].Trim() == "") continue;
                string t = r["type" + i];
                var opts = t == "3" ? new[] { "对", "错" } : r["options" + i].Split('\n').Select(o => o.Trim()).Where(o => o != "").ToArray();
                exers.Add(new JsonObject
                {
                    ["exerId"] = r["exerId" + i] != "" ? r["exerId" + i] : Id(), ["exerType"] = t, ["exerAnswer"] = r["answer" + i].Trim().ToUpperInvariant(),
                    ["exerContent"] = r["content" + i].Trim().Replace("\r\n", "\n"),
                    ["optionList"] = new JsonArray(opts.Select((o, k) => (JsonNode)new JsonObject { ["optionName"] = ((char)('A' + k)).ToString(), ["optionValue"] = o }).ToArray()),
                });
            }
            err = r["examTitle"].Trim() == "" ? "请填写标题" : exers.Count == 0 ? "请至少填写一道题" : "";
            if (err == "")
            {
                if (e == null) Db.Add("exams", e = new JsonObject { ["examId"] = Id(), ["packageId"] = r["packageId"], ["userAccount"] = r["userAccount"], ["createTime"] = Now() });
                (e["examTitle"], e["exers"]) = (r["examTitle"].Trim(), exers);
                Db.Save("exams");
                if (r["more"] == "") return r.Html("习题已保存", "<p>习题已保存</p><script>try { window.external.Finished(); } catch (x) { }</script>");
            }
        }
        var rows = (e?["exers"] as JsonArray ?? []).OfType<JsonObject>().Append(new JsonObject()).ToList();
        return r.Html(e == null ? "新建习题" : "编辑习题", (err == "" ? "" : "<p style=\"color:red\">" + Enc(err) + "</p>") +
            "<form method=\"post\" action=\"/ExerciseEdit\"><input type=\"hidden\" name=\"examId\" value=\"" + Enc(S(e, "examId")) +
            "\"><input type=\"hidden\" name=\"packageId\" value=\"" + Enc(r["packageId"]) + "\"><input type=\"hidden\" name=\"userAccount\" value=\"" + Enc(r["userAccount"]) +
            "\"><p>标题 <input name=\"examTitle\" size=\"50\" value=\"" + Enc(e != null ? S(e, "examTitle") : r["examTitle"]) + "\"></p>" +
            string.Concat(rows.Select((x, i) => "<fieldset><legend>第 " + (i + 1) + " 题</legend><input type=\"hidden\" name=\"exerId" + i + "\" value=\"" + Enc(S(x, "exerId")) +
                "\">题型 <select name=\"type" + i + "\">" + string.Concat(new[] { "1 单选", "2 多选", "3 判断" }.Select(o => "<option value=\"" + o[0] + "\"" +
                (S(x, "exerType") == o[..1] ? " selected" : "") + ">" + o[2..] + "</option>")) + "</select> 答案 <input name=\"answer" + i + "\" size=\"6\" value=\"" +
                Enc(S(x, "exerAnswer")) + "\"><br>题目<br><textarea name=\"content" + i + "\" rows=\"3\" cols=\"70\">" + Enc(S(x, "exerContent")) +
                "</textarea><br>选项（每行一个，依次为 A、B、C…；判断题不填，答案 A 为对、B 为错）<br><textarea name=\"options" + i + "\" rows=\"4\" cols=\"70\">" +
                Enc(string.Join("\n", (x["optionList"] as JsonArray ?? []).Select(o => S(o, "optionValue")))) + "</textarea></fieldset>")) +
            "<p>清空题目即删除该题。 <input type=\"submit\" value=\"保存\"> <input type=\"submit\" name=\"more\" value=\"保存并添加一题\"></p></form>");
    }

    public static void Add(Dictionary<string, Func<Req, JsonNode>> m)
    {
        m["/SERVER_GETCOURSETREE_URL"] = r => Db.Get("courses", "volumeId", r["volumeId"]) is { } c ? StOk(c["chapters"].DeepClone()) : StFail("教材不存在");
        m["/SERVER_SAVE_COURSE_URL"] = SaveCourse;
        m["/GetCourseList"] = r => Ok(Arr(Db.Rows("courses"), "gradeId", "gradeName", "courseId", "courseName", "versionId", "versionName", "volumeId", "volumeName"));
        // lesson packages {packageId, packageName, userAccount, courseListId, ..., f1, createTime} and their resources
        m["/SERVER_getPackageList"] = r => Ok(Arr(Db.Rows("packages").Where(p => S(p, "userAccount") == r["userAccount"] && S(p, "courseListId") == r["courseListId"])
            .OrderBy(p => S(p, "createTime")), "packageId", "packageName", "f1", "createTime", "courseListId"));
        m["/SERVER_CREATE_PACK"] = r => Account.User(r["userAccount"]) == null ? Fail("用户不存在")
            : r["packageId"] != "" && Db.Get("packages", "packageId", r["packageId"]) != null ? Fail("备课包已存在")
            : Ok(new JsonObject { ["packageId"] = S(New(r, "packages", "packageId", PackKeys), "packageId") });
        m["/SERVER_EditPackage"] = r => Change(r, "packages", "packageId", "packageId", p => { if (r["packageName"] == "") return "缺少 packageName"; p["packageName"] = r["packageName"]; return null; });
        // callers test "code" (BeikeMain) or "status" (PackageResPage): both are answered
        m["/SERVER_DelPackage"] = r => r["packageId"] == "" ? new JsonObject { ["code"] = "500", ["status"] = "1", ["msg"] = "缺少 packageId" }
            : new JsonObject { ["code"] = "200", ["status"] = "0", ["msg"] = "删除了 " + (Db.Remove("packages", p => S(p, "packageId") == r["packageId"]) + Db.Remove("packres", p => S(p, "packageId") == r["packageId"])) + " 条记录" };
        // a shipped downloadUrl is relative ("/download?id=R0002"): answered with this server's address
        m["/PackResList_URL"] = r => Ok(new JsonArray(Db.Rows("packres").Where(p => S(p, "packageId") == r["packageId"] && (r["resType"] == "" || S(p, "resType") == r["resType"]))
            .Select(p => { var o = Pick(p); if (S(o, "downloadUrl").StartsWith("/")) o["downloadUrl"] = r.Base + S(o, "downloadUrl"); return (JsonNode)o; }).ToArray()));
        m["/AddPackRes_URL"] = r => r["packageId"] == "" || r["resName"] == "" ? Fail("缺少 packageId 或 resName")
            : Ok(new JsonObject { ["packageResId"] = S(New(r, "packres", "packageResId", PackResKeys), "packageResId") });
        m["/DelPackRes_URL"] = r => Db.Remove("packres", p => S(p, "packageResId") == r["packageResId"]) > 0 ? Ok() : Fail("资源不存在");
        m["/SavePackAppraise"] = r => Change(r, "packages", "packageId", "packageId", p => { p["appraise"] = Rec(r, "score", "content"); return null; });
        m["/SharePackage"] = r => Db.Get("packages", "packageId", r["packageId"]) == null ? Fail("备课包不存在") : Files.Share(r, "package");
        // homework {workId, packageId, userAccount, workTitle, workContent, createTime, f1 (sent), details[], classes[]}
        m["/SERVER_HOMEWORK_QUERY_URL"] = r => Ok(Arr(Db.Rows("homework").Where(w => S(w, "packageId") == r["packageId"]), "workId", "workTitle", "workContent", "createTime", "f1", "packageId"));
        m["/SERVER_HOMEWORK_DELETE_URL"] = r => Db.Remove("homework", w => S(w, "workId") == r["workId"]) > 0 ? Ok() : Fail("作业不存在");
        m["/SERVER_Get_WorkClassList"] = r => Work(r, "workPackageId") is { } w ? Ok(Classes(w).DeepClone()) : Fail("作业不存在");
        m["/GetHomeworkDetail_URL"] = r => Work(r, "workPackageId") is { } w ? Ok(w["details"]?.DeepClone() ?? new JsonArray()) : Fail("作业不存在");
        m["/GetIsSendWork_URL"] = r => Work(r) is { } w ? Ok(Classes(w).Any(c => S(c, "classId") == r["classId"]) ? "1" : "0") : Fail("作业不存在");
        m["/SendHomework"] = r => Change(r, "homework", "workId", "workId", w => SendTo(w, r, "f1"));
        m["/SaveHomework"] = WorkSave;
        m["/GetHomeworkCheck"] = WorkCheck;
        m["/SubmitHomework"] = WorkSubmit;
        // guided learning {WORKDETAIL_ID, workPackageId, userAccount, WORK_TITLE, WORK_CONTENT, CREATE_TIME, F2 (sent), classes[]}
        m["/GetGuidanceDetail_URL"] = r => Ok(Arr(Db.Rows("guidance").Where(g => S(g, "workPackageId") == r["workPackageId"]), "WORKDETAIL_ID", "WORK_TITLE", "WORK_CONTENT", "CREATE_TIME", "F2"));
        m["/DeleteGuidanceInfo_URL"] = r => Db.Remove("guidance", g => S(g, "WORKDETAIL_ID") == r["workdetailId"]) > 0 ? Ok() : Fail("导学不存在");
        m["/GetIsSendGuidance_URL"] = r => Guide(r["workId"]) is { } g ? Ok(Classes(g).DeepClone()) : Fail("导学不存在");
        m["/SaveGuidance"] = GuideSave;
        m["/SendGuidance"] = r => Change(r, "guidance", "WORKDETAIL_ID", "workId", g => SendTo(g, r, "F2"));
        // exercises of a package {examId, examTitle, packageId, createTime, exers[]}
        m["/SERVER_examList_URL"] = r => Ok(Arr(Db.Rows("exams").Where(e => S(e, "packageId") == r["courseListId"]), "examId", "examTitle", "createTime"));
        m["/SERVER_listExer_URL"] = r => Db.Get("exams", "examId", r["examId"]) is { } e ? Ok(e["exers"].DeepClone()) : Fail("习题不存在");
        m["/ExerciseEdit"] = ExerciseEdit;
    }
}
