// Stand-in for the platform server (see Program.cs): classes and rosters, the answer-card quiz
// records (CommonClass), the result page, the pad quiz records and the online-quiz WebSocket relay
// (ws://host:port/ws/<teacher>/<classId>/PC for the teacher, .../<studentAccount> for a student).
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using static PlatformServer.H;

namespace PlatformServer;

public static class Quiz
{
    static JsonArray Students(string classId) => Arr(Db.Rows("students").Where(s => S(s, "classId") == classId), "userAccount", "userName", "cardId", "classId");
    static JsonObject Pad(string id) => id == "" ? null : Db.Get("padexams", "examId", id);

    /// <summary>The student and class of an answer card.</summary>
    static JsonNode ByCard(Req r)
    {
        var s = Db.Get("students", "cardId", r["icCard"]);
        var c = Db.Get("classes", "ClassId", S(s, "classId"));
        if (r["appId"] != S(Db.O("app"), "appId") || c == null) return new JsonObject { ["state"] = "1", ["msg"] = c == null ? "未找到该卡号的学生" : "应用标识错误" };
        var o = Pick(s, "userAccount", "userName");
        (o["classId"], o["className"], o["gradeCode"], o["gradeName"]) = (S(c, "ClassId"), S(c, "ClassName"), S(c, "GradeId"), S(c, "GradeName"));
        return new JsonObject { ["state"] = "0", ["msg"] = "成功", ["result"] = o };
    }

    /// <summary>Submit_Quiz / Submit_ExerRecord: JSON ExamMainModel fields (+ exerId) and "students"; replaces a record of the same examId.</summary>
    static JsonNode Submit(Req r, string table)
    {
        if (S(r.J, "examId") == "" || table == "exerrecords" && S(r.J, "exerId") == "") return Fail("缺少 examId 或 exerId");
        var rec = r.J.DeepClone().AsObject();
        rec["students"] ??= new JsonArray();
        rec["submitTime"] = Now();
        Db.Remove(table, x => S(x, "examId") == S(rec, "examId"));
        Db.Add(table, rec);
        return Ok();
    }

    /// <summary>SERVER_examResultPage_URL?sort=1&amp;examId=: the answers of a submitted quiz (sort=1: most chosen first).</summary>
    static JsonNode ResultPage(Req r)
    {
        var q = Db.Get("quizzes", "examId", r["examId"]);
        if (q == null) return r.Html("答题结果", "<p>没有这次答题的记录</p>");
        var st = (q["students"] as JsonArray ?? []).OfType<JsonObject>().ToList();
        var groups = st.Where(s => S(s, "examValue") != "").GroupBy(s => S(s, "examValue"));
        var sb = new StringBuilder("<p>" + Enc(S(q, "className") + " " + S(q, "examName") + " 正确答案：" + S(q, "examValue")) + "</p><p>共 " + st.Count +
            " 人，已答 " + groups.Sum(g => g.Count()) + " 人</p><table border=\"1\"><tr><th>答案</th><th>人数</th><th>学生</th></tr>");
        foreach (var g in r["sort"] == "1" ? groups.OrderByDescending(g => g.Count()) : groups.OrderBy(g => g.Key))
            sb.Append("<tr><td>" + Enc(g.Key) + (g.Key == S(q, "examValue") ? " ✓" : "") + "</td><td>" + g.Count() + "</td><td>" +
                Enc(string.Join("、", g.Select(s => S(s, "userName") != "" ? S(s, "userName") : S(s, "userAccount")))) + "</td></tr>");
        return r.Html("答题结果", sb + "</table>");
    }

    public static void Add(Dictionary<string, Func<Req, JsonNode>> m)
    {
        // type=student: the students of class parentCode
        m["/SERVER_SCHOOL_GRADE_CLASS"] = r => r["type"] == "student"
            ? new JsonObject { ["status"] = "0", ["msg"] = "成功", ["extraInfo"] = Students(r["parentCode"]) }
            : new JsonObject { ["status"] = "1", ["msg"] = "type 错误" };
        m["/Get_Student"] = r => Db.Get("classes", "ClassId", r["classId"]) == null ? Fail("班级不存在") : Ok(Students(r["classId"]));
        m["/SERVER_GET_STUDENT_INFO_BY_CARD"] = ByCard;
        m["/Submit_Quiz"] = r => Submit(r, "quizzes");
        m["/Submit_ExerRecord"] = r => Submit(r, "exerrecords");
        // past quiz headers matching the non-empty filter fields, newest first
        m["/Get_ExamMain"] = r => Ok(Arr(Db.Rows("quizzes").Where(q => new[] { "classId", "courseId", "articleId", "userAccount", "examFrom" }.All(k => r[k] == "" || S(q, k) == r[k]))
            .OrderByDescending(q => S(q, "startTime")), "examId", "examName", "examFrom", "examType", "examValue", "classId", "className", "courseId", "courseName",
            "articleId", "articleName", "userAccount", "userName", "startTime", "endTime"));
        m["/Get_StudentModel"] = r => Db.Get("quizzes", "examId", r["examId"]) is { } q ? Ok(q.DeepClone()) : Fail("测验不存在");
        m["/SERVER_examResultPage_URL"] = ResultPage;
        // pad quiz records {examId, classId, teacher, examType, state, rightAnswer, startTime, endTime, start, answers[]}
        m["/UpdatePadExam"] = r => Change(r, "padexams", "examId", "examId", p => { p["state"] = r["state"]; return null; });
        m["/SetPadExamAnswer"] = r => Change(r, "padexams", "examId", "examId", p => { p["rightAnswer"] = r["rightAnswer"]; return null; });
        m["/GetPadExamResult"] = r => Pad(r["examId"]) is { } p ? Ok(p.DeepClone()) : Fail("答题不存在");
    }

    // ---- WebSocket relay

    class Peer { public WebSocket Ws; public readonly SemaphoreSlim Lock = new(1, 1); }
    class Room { public Peer Pc; public readonly Dictionary<string, Peer> Students = new(); }

    static readonly Dictionary<string, Room> Rooms = new();

    static async Task Send(Peer p, string text)
    {
        if (p == null || p.Ws.State != WebSocketState.Open) return;
        await p.Lock.WaitAsync();
        try { await p.Ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None); }
        catch (Exception) { }
        finally { p.Lock.Release(); }
    }

    /// <summary>Code 2000 to the teacher: the students online now.</summary>
    static Task Online(Room room)
    {
        string msg;
        Peer pc;
        lock (Rooms)
        {
            pc = room.Pc;
            msg = new JsonObject { ["code"] = "2000", ["result"] = new JsonArray(room.Students.Keys.Select(k => (JsonNode)new JsonObject { ["stuId"] = k }).ToArray()) }.ToJsonString(Opts);
        }
        return Send(pc, msg);
    }

    /// <summary>One WebSocket connection: seg = teacher, classId, "PC" or the student's account.</summary>
    public static async Task Relay(HttpListenerContext ctx, string[] seg)
    {
        if (!ctx.Request.IsWebSocketRequest || seg.Length != 3) { ctx.Response.StatusCode = 400; ctx.Response.Close(); return; }
        var me = new Peer { Ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket };
        bool pc = seg[2] == "PC";
        string key = seg[0] + "/" + seg[1], who = seg[2];
        Room room;
        lock (Rooms)
        {
            if (!Rooms.TryGetValue(key, out room)) Rooms[key] = room = new Room();
            if (pc) room.Pc = me; else room.Students[who] = me;
        }
        await Online(room);
        var buf = new byte[8192];
        try
        {
            while (me.Ws.State == WebSocketState.Open)
            {
                var text = new StringBuilder();
                WebSocketReceiveResult res;
                do
                {
                    res = await me.Ws.ReceiveAsync(buf, CancellationToken.None);
                    text.Append(Encoding.UTF8.GetString(buf, 0, res.Count));
                } while (!res.EndOfMessage && res.MessageType != WebSocketMessageType.Close);
                if (res.MessageType == WebSocketMessageType.Close) break;
                if (pc) await FromTeacher(room, seg, text.ToString());
                else await FromStudent(room, who, text.ToString());
            }
        }
        catch (Exception) { }
        finally
        {
            lock (Rooms)
            {
                if (pc && room.Pc == me) room.Pc = null;
                if (!pc && room.Students.TryGetValue(who, out var p) && p == me) room.Students.Remove(who);
            }
            try { await me.Ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
            if (!pc) await Online(room);
        }
    }

    /// <summary>The teacher's messages go to every student; a message with info.examId starts a quiz record, code 1009 ends it.</summary>
    static async Task FromTeacher(Room room, string[] seg, string text)
    {
        JsonObject jo = null;
        try { jo = JsonNode.Parse(text) as JsonObject; } catch (Exception) { }
        var info = jo?["info"] as JsonObject;
        string examId = S(info, "examId");
        if (examId != "")
            lock (Db.Gate)
            {
                var p = Pad(examId);
                if (S(jo, "code") == "1009") { if (p != null) { p["state"] = "1"; p["endTime"] = Now(); Db.Save("padexams"); } }
                else if (p == null)
                    Db.Add("padexams", new JsonObject
                    {
                        ["examId"] = examId, ["classId"] = S(info, "classId") != "" ? S(info, "classId") : seg[1], ["teacher"] = seg[0],
                        ["examType"] = S(info, "examType"), ["state"] = "0", ["rightAnswer"] = "", ["startTime"] = Now(), ["start"] = jo.DeepClone(),
                        ["answers"] = new JsonArray(),
                    });
            }
        List<Peer> to;
        lock (Rooms) to = room.Students.Values.ToList();
        foreach (var s in to) await Send(s, text);
    }

    /// <summary>A student's message goes to the teacher with studentId set; code 1001 (answer) is stored and gets the answered count.</summary>
    static async Task FromStudent(Room room, string who, string text)
    {
        JsonObject jo;
        try { jo = JsonNode.Parse(text) as JsonObject; } catch (Exception) { return; }
        if (jo == null) return;
        jo["studentId"] = who;
        if (S(jo, "code") == "1001")
            lock (Db.Gate)
            {
                var p = Pad(S(jo, "examId"));
                if (p == null || S(p, "state") == "1") return;
                var answers = (JsonArray)p["answers"];
                foreach (var old in answers.Where(a => S(a, "studentId") == who).ToList()) answers.Remove(old);
                answers.Add(new JsonObject { ["studentId"] = who, ["answer"] = S(jo, "answer"), ["time"] = Now() });
                Db.Save("padexams");
                jo["count"] = answers.Count.ToString();
            }
        Peer pc;
        lock (Rooms) pc = room.Pc;
        await Send(pc, jo.ToJsonString(Opts));
    }
}
