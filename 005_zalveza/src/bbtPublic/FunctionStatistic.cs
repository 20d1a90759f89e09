using System;

namespace bbtPublic
{
    /// <summary>Usage record of a function: code ("SK_0042"), name, and "1" in class / "0" in lesson preparation.</summary>
    public delegate void Delegate_Function_Action(string functionCode, string functionName, string functionType);

    /// <summary>Usage record of a resource: id, name, type, size, extension, then the operation fields and the code ("FC_0033").</summary>
    public delegate void Delegate_Resources_Action(string resId, string resName, string resType, string resSize, string resExt,
        string resFrom, string operateType, string functionType, string functionCode);

    /// <summary>Watch record of a video: id, name, type, source, operation, seconds watched, flag, start, end and code ("FC_0034").</summary>
    public delegate void Delegate_Video_Action(string resId, string resName, string resType, string resFrom, string operateType,
        string seconds, string functionType, string startTime, string endTime, string functionCode);

    /// <summary>
    /// Sends usage statistics to the platform (form POST to ServerAddress + "/FunctionStatistic": the
    /// record's type, the user's account, the client's AppId and the arguments by name). The callers run these through the delegates
    /// above with BeginInvoke, so they do not wait for the server.
    /// </summary>
    public static class FunctionStatistic
    {
        public static void Function_Action(string functionCode, string functionName, string functionType)
        {
            Send("function", "functionCode", functionCode, "functionName", functionName, "functionType", functionType);
        }

        public static void Resources_Action(string resId, string resName, string resType, string resSize, string resExt,
            string resFrom, string operateType, string functionType, string functionCode)
        {
            Send("resources", "resId", resId, "resName", resName, "resType", resType, "resSize", resSize, "resExt", resExt,
                "resFrom", resFrom, "operateType", operateType, "functionType", functionType, "functionCode", functionCode);
        }

        public static void Video_Action(string resId, string resName, string resType, string resFrom, string operateType,
            string seconds, string functionType, string startTime, string endTime, string functionCode)
        {
            Send("video", "resId", resId, "resName", resName, "resType", resType, "resFrom", resFrom, "operateType", operateType,
                "seconds", seconds, "functionType", functionType, "startTime", startTime, "endTime", endTime, "functionCode", functionCode);
        }

        /// <summary>Posts a record of the given type (function, resources, video, login, teachtime) with its fields (name, value ...).</summary>
        internal static void Send(string type, params string[] fields)
        {
            new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/FunctionStatistic", ServerHelper.Form(
                "type", type, "userAccount", LoginInfo.UserId, "AppId", BBTPublic.APPID, "Source", BBTPublic.APPID_Type,
                "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&" + ServerHelper.Form(fields));
        }
    }
}
