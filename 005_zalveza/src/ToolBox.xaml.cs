/*
 * Lists the platform's tool programs and launches them. The constructor fetches the tool list once
 * and adds a ToolControl for each entry that names an exe. Tool_OpenClick reads the entry back as
 * a JObject from the control's Tag and builds a MyApp from it. It installs the program through
 * DownloadToolBox when its exe is absent, then starts it as a separate process with the user's
 * login.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using bbtPublic;
using bbtPublic.App.DAL;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using zalveza.ToolBoxPage;

namespace zalveza
{
    /// <summary>
    /// The tool box of the window named by from ("备课"): the platform's tool programs
    /// (SERVER_getToolmainList), each opened as its own process, installed first when missing.
    /// </summary>
    public partial class ToolBox : Window
    {
        public ToolBox(string from)
        {
            InitializeComponent();
            string json = new ServerHelper().GetData(ServerConfig.SERVER_getToolmainList);
            JObject jo = json == "01" ? null : JObject.Parse(json);
            // On a failed load the alert shows and the window still opens, with an empty tool
            // panel.
            if (jo == null || !"200".Equals(jo["code"].ToString().Trim()))
            {
                Alert.Show("工具列表加载失败！");
                return;
            }
            foreach (JObject item in (JArray)jo["result"])
            {
                // The "Local" entries are TeachMain's built-in tools, not programs.
                if (item["plugExename"] == null)
                    continue;
                ToolControl tool = new ToolControl(item);
                tool.OpenClick += Tool_OpenClick;
                wpTools.Children.Add(tool);
            }
        }

        private void Tool_OpenClick(object sender, EventArgs e)
        {
            JObject item = (JObject)((ToolControl)sender).Tag;
            MyApp app = new MyApp();
            app.plugName = item["plugName"].ToString();
            app.plugExePath = item["plugExepath"].ToString();
            app.plugExeName = item["plugExename"].ToString();
            app.downloadFile = Convert.ToString(item["downloadFile"]);
            // The exe is looked for under AppInstalPath. For example, plugExepath "Pen" and
            // plugExename "pen" give AppInstalPath + "Pen\pen.exe".
            string dir = MyAppDAL.AppInstalPath + app.plugExePath + "\\";
            if (!File.Exists(dir + app.plugExeName + ".exe"))
            {
                DownloadToolBox download = new DownloadToolBox(app);
                download.Owner = this;
                // If the download dialog closes without true, the tool is not started.
                if (download.ShowDialog() != true)
                    return;
            }
            // A running process with the exe's name means the tool is already open, so no second
            // copy starts.
            if (Process.GetProcessesByName(app.plugExeName).Length > 0)
                return;
            Delegate_Function_Action action = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            // BeginInvoke sends the usage record asynchronously, so the click does not wait on it.
            action.BeginInvoke("SK_0027", app.plugName, "1", null, null);
            // The user id and lkPwd go to the tool as two space-separated arguments, and the tool
            // runs in its own folder.
            ProcessStartInfo start = new ProcessStartInfo(dir + app.plugExeName + ".exe", LoginInfo.UserId + " " + LoginInfo.lkPwd);
            start.WorkingDirectory = dir;
            Process.Start(start);
        }
    }
}
