/*
 * Runs the sign-in window of a WPF client. It offers an account and password login against a
 * remote server and a QR-code login whose result a background worker polls for. It also keeps
 * per-account files that remember passwords and count failed attempts. Both login paths fill the
 * static UserAuth fields and then meet in SetLoginInfo, which loads the user's data, starts
 * background threads, writes users.ini and closes the window. lockusers.ini counts failures per
 * account, and from five on a locally drawn captcha is required. The static StartServer binds its
 * pad listener to BBTPublic.CurrentIp, which GetLocalIP sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ThoughtWorks.QRCode.Codec;
using bbtPublic;
using System.ComponentModel;
using zalveza.Utils;
using System.ServiceModel;
using DrawMeObjects;
using zalveza.mycontrol;

namespace zalveza
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// Polls the server for the outcome of a QR login; it reports cancellation so
        /// btnReturn_Click can stop the poll.
        /// </summary>
        BackgroundWorker loginWatchWorker = new BackgroundWorker();
        /// <summary>
        /// Session token from the QR request in btnQR_Click; loginWatchWorker_DoWork copies it into
        /// its request once when it starts, so a later change does not reach a poll already
        /// running.
        /// </summary>
        string sessionId = "";
        /// <summary>
        /// Current captcha, replaced together with imgValidCode's image each time a new one is
        /// drawn, so LoginCheck compares against the code on screen. It stays null until
        /// Window_Loaded, ISUserAuth or imgValidCode_MouseDown first draws one.
        /// </summary>
        ValidCode validCode;
        /// <summary>The DrawMe service port StartServer chose (App.StartServer hosts on it).</summary>
        internal static string WCFport = "";
        public Login()
        {
            InitializeComponent();

            // Working folders under the application directory are created up front;
            // CreateDirectory would also accept an existing folder, so each Exists check only
            // skips a redundant call.
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "temp\\"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "temp\\");
            }
           
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "live_screen\\"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "live_screen\\");
            }

            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "updatefiles\\"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "updatefiles\\");
            }
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Tools\\"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Tools\\");
            }

            //初始化后台线程
            loginWatchWorker.WorkerReportsProgress = true;
            // Cancellation support is required by CancelAsync in btnReturn_Click; without it that
            // call throws.
            loginWatchWorker.WorkerSupportsCancellation = true;
            // DoWork runs on a pool thread, while RunWorkerCompleted comes back on the thread that
            // started the worker, here the UI thread, so it may touch controls.
            loginWatchWorker.DoWork += loginWatchWorker_DoWork;
            loginWatchWorker.RunWorkerCompleted += loginWatchWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Validates the form, checks the captcha when it is shown, authenticates, enforces the
        /// password rule and then completes login. Each failure shows a message and returns early;
        /// any exception is only written to the daily error log.
        /// </summary>
        private void LoginCheck()
        {
            try
            {
                if (string.IsNullOrEmpty(txtAccount.Text))
                {
                    MsgBoxEx msg = new MsgBoxEx(1, "账号不能为空!");
                    msg.Show();
                    return;
                }
                if (string.IsNullOrEmpty(txtPassword.Password))
                {
                    MsgBoxEx msg = new MsgBoxEx(1, "密码不能为空!");
                    msg.Show();
                    return;
                }

                // The captcha is checked only while its grid is visible, which Window_Loaded or
                // ISUserAuth turn on once an account has five or more recorded failures.
                if (grdValidCode.Visibility == Visibility.Visible)
                {
                    if (string.IsNullOrEmpty(txtValidCode.Text))
                    {
                        MsgBoxEx msg = new MsgBoxEx(1, "请输入验证码!");
                        msg.Show();
                        return;
                    }
                    // The comparison is exact and case-sensitive against the trimmed input. If the
                    // placeholder text set in txtValidCode_LostFocus is still in the box, the
                    // emptiness check passes and this comparison fails.
                    if (!validCode.CheckCode.Equals(txtValidCode.Text.Trim()))
                    {
                        // A wrong answer gets a fresh captcha, so the same image cannot be tried
                        // again.
                        validCode = new ValidCode(4, ValidCode.CodeType.NormalCode);
                        System.Drawing.Image img = System.Drawing.Image.FromStream(validCode.CreateCheckCodeImage());
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img);
                        IntPtr ptr = bitmap.GetHbitmap();
                        ImageSource gradeImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        imgValidCode.Source = gradeImageSource;

                        MsgBoxEx msg = new MsgBoxEx(1, "验证码错误!");
                        msg.Show();
                        return;
                    }
                    //更新信息文件
                    string userId = txtAccount.Text.ToString().Trim();
                    INIHelper helper = new INIHelper(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
                    helper.IniWriteValue(userId, "LOCK_TIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    helper.IniWriteValue(userId, "COUNT", "0");

                }

                // ISUserAuth both authenticates and fills UserAuth; when it returns false it has
                // already shown its own message.
                if (ISUserAuth())
                {
                    #region 密码强度验证
                    string regx = "";
                    try
                    {
                        ServerHelper serverPost = new ServerHelper();
                        // The rule arrives as JSON with a "regx" field; any failure to fetch or
                        // parse leaves the string empty, and the built-in rule below is used.
                        string url = ServerConfig.ServerAddress + "/bbtclient/loginregx.html";
                        string result = serverPost.GetHttp(url);
                        Newtonsoft.Json.Linq.JObject jRoot = Newtonsoft.Json.Linq.JObject.Parse(result);
                        regx = jRoot["regx"].ToString();
                    }
                    catch (Exception)
                    {
                        regx = "";
                    }

                    if (regx == "")
                    {
                        // The lookaheads reject a password made of only one or two of the kinds
                        // lowercase, uppercase, digits and symbols, and the body allows 8 to 30
                        // characters. For example "abcdefgh" fails as letters only, while
                        // "abcDEF12" passes with three kinds.
                        regx = "^(?![a-zA-Z]+$)(?![A-Z0-9]+$)(?![A-Z/W_!@#$%^&*`~()+=/-]+$)(?![a-z0-9]+$)(?![a-z/W_!@#$%^&*`~()+=/-]+$)(?![0-9/W_!@#$%^&*`~()+=/-]+$)[a-zA-Z0-9/W_!@#$%^&*`~()+=/-]{8,30}$";
                    }
                    // IgnorePatternWhitespace makes unescaped spaces in a server-supplied pattern
                    // insignificant; Multiline lets ^ and $ also match at line breaks.
                    Regex r = new Regex(regx, RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);//创建正则表达式对象
                    // A weak password stops the login even though ISUserAuth has already succeeded
                    // and filled UserAuth; the browser opens the change-password page and the
                    // window stays open.
                    if (!r.IsMatch(txtPassword.Password.ToString()))
                    {
                        Alert.Show("您好，您的当前密码过于简单，为了保障您的账号安全，请修改密码!");
                        // The password is passed to that page Base64-encoded from its UTF-8 bytes,
                        // with the account URL-escaped.
                        string newBase64Password = MD5Utils.Base64Encode(Encoding.UTF8, txtPassword.Password.ToString().Trim());
                        Process.Start(ServerConfig.ServerAddress + "/personal/repassword.action?flag=1&UserAccount=" + Uri.EscapeDataString(txtAccount.Text.ToString()) + "&newPassword=" + newBase64Password);
                        return;
                    }
                    #endregion

                    // Only reached when both authentication and the strength rule pass.
                    SetLoginInfo();
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                //写入错误日志;
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Sends the credentials to the login endpoint and returns true only when the server's
        /// status is "0". The password travels as the MD5 utility's output, lowercased, both in the
        /// signed parameters and in the payload. On success UserAuth is filled from extraInfo. On
        /// any other status the account's failure count in lockusers.ini goes up by one and a new
        /// captcha is drawn. Exceptions are logged, shown and give false.
        /// </summary>
        private bool ISUserAuth()
        {
            try
            {
                // The signature is computed over the parameters ordered by key, which
                // SortedDictionary provides; the same three values are then repeated with the
                // signature in the JSON payload.
                SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
                dic.Add("appId", BBTPublic.APPID);
                dic.Add("loginName", txtAccount.Text.ToString().Trim());
                dic.Add("password", open189_sign.v1.Utility.MD5(txtPassword.Password.ToString().Trim()).ToLower());
                string afterSignature = open189_sign.v1.Utility.DoSignature(dic, BBTPublic.appSecret);//签名

                ServerHelper serverPost = new ServerHelper();
                Json user = new Json();
                user.Add("appId", BBTPublic.APPID);
                user.Add("loginName", txtAccount.Text.ToString().Trim());
                user.Add("password", open189_sign.v1.Utility.MD5(txtPassword.Password.ToString().Trim()).ToLower());
                user.Add("sign", afterSignature);
                // The JSON is encrypted into one string, lowercased and passed as the paramsJson
                // query parameter of the POST.
                string encodestr = EncodeUtils.EncryptJYY(user.Value.ToString());
                string strJsonResult = serverPost.PostData(ServerConfig.SERVER_USER_LOGIN + "?paramsJson=" + encodestr.ToLower());
                // "01" is the ServerHelper result this code treats as a connection failure,
                // distinct from any JSON reply.
                if (strJsonResult == "01")
                {
                    System.Windows.MessageBox.Show("网络连接不畅，请稍后再试");
                    return false;
                }
                else
                {
                    Newtonsoft.Json.Linq.JObject jRoot = Newtonsoft.Json.Linq.JObject.Parse(strJsonResult);
                    string code = jRoot["status"].ToString();

                    // On success the token, refresh token and profile fields in extraInfo go to
                    // UserAuth, and UserId is the typed account rather than a server value.
                    if ("0".Equals(code.Trim()))
                    {
                        Newtonsoft.Json.Linq.JObject jPacket = jRoot["extraInfo"] as Newtonsoft.Json.Linq.JObject;
                        UserAuth.openId = jPacket["openId"].ToString();
                        UserAuth.access_token = jPacket["token"].ToString();
                        UserAuth.expire_time = jPacket["expire_time"].ToString();
                        UserAuth.refresh_token = jPacket["refresh_token"].ToString();
                        UserAuth.userHeadUrl = jPacket["userHeadUrl"].ToString();
                        UserAuth.userName = jPacket["userName"].ToString();
                        UserAuth.UserId = txtAccount.Text.ToString().Trim();
                        UserAuth.password = open189_sign.v1.Utility.MD5(txtPassword.Password.ToString().Trim()).ToLower();
                        UserAuth.userRole = jPacket["userRole"].ToString();
                        UserAuth.userType = jPacket["userType"].ToString();
                        UserAuth.version = jPacket["version"].ToString();

                        // The plain trimmed password is also kept in LoginInfo.
                        LoginInfo.lkPwd = txtPassword.Password.ToString().Trim();
                    }
                    else
                    {
                        // A new captcha is drawn on every failure, though the user sees it only
                        // once the grid becomes visible below.
                        validCode = new ValidCode(4, ValidCode.CodeType.NormalCode);
                        System.Drawing.Image img = System.Drawing.Image.FromStream(validCode.CreateCheckCodeImage());
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img);
                        IntPtr ptr = bitmap.GetHbitmap();
                        ImageSource gradeImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        imgValidCode.Source = gradeImageSource;
                        string userId = txtAccount.Text.ToString().Trim();
                        INIHelper helper = new INIHelper(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
                        IniFiles iniFiles = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
                        // A missing or unparsable COUNT counts as 0, so the first failure writes
                        // 1. With COUNT "4", this failure writes 5 and turns on the captcha.
                        string value3 = iniFiles.ReadString(userId, "COUNT", "");
                        int count = 0;
                        if (!string.IsNullOrEmpty(value3))
                        {
                            try
                            {
                                count = int.Parse(value3);
                            }
                            catch { }
                        }

                        count++;
                        // LOCK_TIME records when the last failure happened.
                        helper.IniWriteValue(userId, "LOCK_TIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        helper.IniWriteValue(userId, "COUNT", count.ToString());

                        // From the fifth failure the captcha grid is shown, and the
                        // forgot-password link and remember checkbox move down to make room.
                        if (count >= 5)
                        {
                            grdValidCode.Visibility = Visibility.Visible;
                            txbForgetPss.Margin = new Thickness(285, 315, 90, 0);
                            chkRememberPass.Margin = new Thickness(50, 315, 0, 0);
                        }
                        // The server's msg text is passed through FormatLoginMessage before it is
                        // displayed.
                        MsgBoxEx msg = new MsgBoxEx(2, bbtPublic.FormatLoginMessage.FormatMessage(jRoot["msg"].ToString()));
                        msg.Show();
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finishes a login that either path has already authenticated. It loads the user's info
        /// through Get_LoginInfo and, unless the city check diverts, starts the update, login-log
        /// and app-list threads. It then clears the failure record, saves or blanks the remembered
        /// password, and hides and closes the window with BBTPublic.IsLogin set. Nothing happens if
        /// Get_LoginInfo returns false.
        /// </summary>
        private void SetLoginInfo()
        {
            if (bbtPublic.PublicClass.Get_LoginInfo())
            {
                // Users whose cityName equals this value are asked to install a different client.
                // Accepting opens the download page and shuts the application down; declining
                // leaves the login window open without logging in.
                if (LoginInfo.userInfo["cityName"].ToString() == "平凉市")
                {
                    bool? result = MessageBoxX.Show("系统提示", "系统检测到新版本尚课，请点击确定按钮前往网站下载并重新安装后使用！", this);
                    if (result == true)
                    {
                        Process.Start(ServerConfig.ServerAddress + "/shangk/shangk.html");
                        this.Close();
                        Application.Current.Shutdown();
                        BBTPublic.StopSKServer();
                        return;
                    }
                }
                else
                {
                    try
                    {
                        // The update check runs on a background thread; a failure to start it is
                        // only logged and login continues.
                        Thread loginLogThread = new Thread(UpdateAppThread.start);
                        loginLogThread.IsBackground = true;
                        loginLogThread.Start();

                    }
                    catch (Exception ex)
                    {
                        //写入错误日志;
                        LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        log.ErrWriter(ex);
                    }
                    //清空错误信息;
                    IniFiles files = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
                    files.EraseSection(txtAccount.Text.ToString().Trim());

                    Thread th = new Thread(BBTPublic.clientLoginLog);
                    th.IsBackground = true;
                    th.Start();

                    //初始化用户文件夹
                    try
                    {
                        // Folder setup errors are ignored so they cannot block login.
                        FileUtils.InitUserFolders(LoginInfo.userInfo["userAccount"].ToString());
                    }
                    catch { }

                    try
                    {
                        // The resource table is prepared before the app-list thread starts; if
                        // preparation throws, the thread is not started and login goes on.
                        SQLiteHelper sh = new SQLiteHelper();
                        SQLiteHelper.InitUserResTable();
                        Thread thAddApp = new Thread(bbtPublic.App.AddAppThread.start_2);
                        thAddApp.IsBackground = true;
                        thAddApp.Start();
                    }
                    catch { }


                    //保存用户登录密码
                    if (chkRememberPass.IsChecked == true)
                    {
                        // Both branches first erase the account's section, so the rewritten
                        // section holds only the new values. When checked, the password is stored
                        // symmetrically encoded with the same key string that
                        // cmbUserId_SelectedIndexChanged and loginWatchWorker_RunWorkerCompleted
                        // decode with.
                        try
                        {
                            INIHelper ini = new INIHelper(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
                            IniFiles files1 = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
                            files1.EraseSection(txtAccount.Text.ToString().Trim());
                            ini.IniWriteValue(txtAccount.Text.ToString().Trim(), "PASSWORD", StringHelper.symmetry_Encode(txtPassword.Password.Trim(), "YOUR_KEY"));
                            ini.IniWriteValue(txtAccount.Text.ToString().Trim(), "USER_NAME", LoginInfo.UserName);

                        }
                        catch (Exception ex)
                        {
                            //写入错误日志;
                            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                            log.ErrWriter(ex);
                        }

                    }
                    else
                    {
                        try
                        {
                            INIHelper ini = new INIHelper(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
                            IniFiles files1 = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
                            files1.EraseSection(txtAccount.Text.ToString().Trim());

                            // An empty PASSWORD keeps the account in the list getSaveUsers builds
                            // but leaves the password box empty when it is chosen.
                            ini.IniWriteValue(txtAccount.Text.ToString().Trim(), "PASSWORD", "");
                            ini.IniWriteValue(txtAccount.Text.ToString().Trim(), "USER_NAME", LoginInfo.UserName);

                        }
                        catch (Exception ex)
                        {
                            //写入错误日志;
                            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                            log.ErrWriter(ex);
                        }
                    }

                    UserItemsClass.GetUserItems(LoginInfo.UserId);
                    // The plain trimmed password is also kept in BBTPublic for later use by other
                    // code.
                    BBTPublic.LoginPassword = txtPassword.Password.Trim();

                    // The window is hidden before the config flag is written and closed only after
                    // IsLogin is set.
                    Hide();
                    IniFiles file = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\config.ini");
                    file.WriteString("ShowWindowTag", "ShowBanner", "true");
                    BBTPublic.IsLogin = true;
                    this.Close();
                }
            }
            else
            {

            }
        }


        /// <summary>
        /// LoginCheck runs synchronously on the UI thread, network requests included, so the wait
        /// cursor stays until it returns.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            LoginCheck();
            this.Cursor = Cursors.Arrow;
        }

        private void ForgetPass_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(ServerConfig.SERVER_ForgetPass);
        }

        /// <summary>
        /// Clears the form, fills the account list from users.ini and determines the machine's IP
        /// before deciding whether the captcha must be shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtAccount.Text = "";
            cbbAccount.Items.Clear();
            txtPassword.Password = "";
            getSaveUsers();
            // The return value is ignored; the call matters for setting BBTPublic.CurrentIp, which
            // StartServer later binds to.
            GetLocalIP();

            //检测是否显示验证码登录及显示验证码
            string userId = txtAccount.Text.ToString().Trim();
            INIHelper helper = new INIHelper(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
            IniFiles iniFiles = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\lockusers.ini");
            string value3 = iniFiles.ReadString(userId, "COUNT", "");
            int count = 0;
            if (!string.IsNullOrEmpty(value3))
            {
                try
                {
                    count = int.Parse(value3);
                }
                catch { }
            }
            // Same threshold as ISUserAuth: five or more recorded failures show the captcha grid
            // with a fresh image and move the link and checkbox down.
            if (count >= 5)
            {
                grdValidCode.Visibility = Visibility.Visible;
                validCode = new ValidCode(4, ValidCode.CodeType.NormalCode);
                System.Drawing.Image img = System.Drawing.Image.FromStream(validCode.CreateCheckCodeImage());
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img);
                IntPtr ptr = bitmap.GetHbitmap();
                ImageSource gradeImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                imgValidCode.Source = gradeImageSource;

                txbForgetPss.Margin = new Thickness(285, 315, 90, 0);
                chkRememberPass.Margin = new Thickness(50, 315, 0, 0);
            }
            else
            {
                grdValidCode.Visibility = Visibility.Collapsed;
            }

            //读取Office工具版本
            string ver = SystemVersion.OfficeVersion();
            if (ver == "未安装Office")
            {
            }
        }

        /// <summary>
        /// Turns each section of users.ini into an account entry, running backwards so the last
        /// section in the file is listed first. Each item keeps the account in Uid, the display
        /// name as Content and the stored encoded password in Tag.
        /// </summary>
        private void getSaveUsers()
        {
            IniFiles files = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
            StringCollection sc = new StringCollection();
            files.ReadSections(sc);

            for (int i = sc.Count - 1; i >= 0; i--)
            {
                string userName = files.ReadString2(sc[i], "USER_NAME", "").Trim();
                string userId = sc[i].ToString().Trim();
                ComboBoxItem item = new ComboBoxItem();
                item.Uid = userId;
                item.Content = userName;
                string password = files.ReadString2(userId, "PASSWORD", "").Trim();
                item.Tag = password;
                item.FontSize = 22;
                cbbAccount.Items.Add(item);
            }

            try
            {
                // The first entry, the file's last section, is preselected; the try guards the
                // case of an empty list.
                cbbAccount.SelectedIndex = 0;
            }
            catch { }
        }

        /// <summary>
        /// 启动服务: the DrawMe service and client for teachMain's ink, and the pad listeners, whose
        /// connections on port 64448 each run teachMain.ReceiveMessage on a thread.
        /// </summary>
        public static void StartServer(TeachMain teachMain)
        {
            // Takes the first free port from 8000 to 8998 and keeps it in WCFport; when none is
            // free, WCFport keeps its previous value and the endpoint is built from that.
            int port = GetFirstAvailablePort(8000, 8999);
            if (port != -1)
                WCFport = port.ToString();

            EndpointAddress address = new EndpointAddress("net.tcp://localhost:" + WCFport + "/DrawMeService/service");

            // The service and client are created only once. On a later call with a live instance,
            // only Join and the socket setup run.
            if (DrawMeServiceClient.Instance == null)
            {
                App.StartServer();

                try
                {
                    // The callback captures the calling thread's SynchronizationContext, the
                    // dispatcher's when StartServer is called from the UI thread, so callbacks are
                    // posted there.
                    ClientCallBack.Instance = new ClientCallBack(SynchronizationContext.Current, teachMain);
                    // The chat user is described by a fresh GUID, the Windows user and machine
                    // names, this process's id and App.s_IsServer.
                    DrawMeServiceClient.Instance = new DrawMeServiceClient(
                        new ChatUser(Guid.NewGuid().ToString("N"), Environment.UserName, Environment.MachineName, Process.GetCurrentProcess().Id, App.s_IsServer),
                        new InstanceContext(ClientCallBack.Instance), "DrawMeClientTcpBinding", address);
                    DrawMeServiceClient.Instance.Open();
                }
                catch (Exception exp)
                {
                    // On failure the hosted service is stopped and the instance cleared, so the
                    // next call starts from scratch.
                    App.StopServer();

                    DrawMeServiceClient.Instance = null;
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter(exp, false);
                    Alert.Show("无法初始化笔迹同步服务：" + exp.Message, teachMain);
                    return;
                }
            }

            try
            {
                // Join returning false or throwing gets the same cleanup as a failed open.
                if (!DrawMeServiceClient.Instance.Join())
                {
                    Alert.Show("无法建立连接", teachMain);
                    DrawMeServiceClient.Instance = null;
                    App.StopServer();
                    return;
                }
            }
            catch (Exception exp)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(exp, false);
                Alert.Show("无法建立连接：" + exp.Message, teachMain);
                DrawMeServiceClient.Instance = null;
                App.StopServer();
                return;
            }
                // The pad sockets are set up only once, tracked by ConSocket.conSocket; a failure
                // resets all three fields, so a later call tries again.
                if (ConSocket.conSocket == null)
                {
                    try
                    {
                        ConSocket.conSocket = new ConSocket();
                        // BBTPublic.CurrentIp must hold a parseable address, normally set by
                        // GetLocalIP; otherwise Parse throws and the catch below resets the socket
                        // fields.
                        IPAddress ip = IPAddress.Parse(BBTPublic.CurrentIp);

                        //*创建通信
                        ConSocket.serverSocket =
                           new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                        //*绑定一个Socket
                        ConSocket.serverSocket.Bind(new IPEndPoint(ip, 64448));
                        // Up to 10 pending connections may wait for Accept.
                        ConSocket.serverSocket.Listen(10);

                        //*创建一个监听实例
                        IPAddress ipLocalhostV4 = AddressHelper.GetLocalhostIPv4Addresses().First();
                        IPEndPoint ipEnd = new IPEndPoint(ipLocalhostV4, 64449);

                        //*创建通信
                        ConSocket.serverSocketImg =
                           new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        //*绑定一个Socket
                        ConSocket.serverSocketImg.Bind(ipEnd);
                        ConSocket.serverSocketImg.Listen(10);

                        //*接收平板连接
                        Socket listener = ConSocket.serverSocket;
                        // The loop blocks in Accept and hands each connected socket to
                        // teachMain.ReceiveMessage on its own background thread. It ends only when
                        // Accept throws, for example once the listening socket is closed.
                        Thread acceptThread = new Thread(() =>
                        {
                            try
                            {
                                while (true)
                                {
                                    Thread receiveThread = new Thread(teachMain.ReceiveMessage);
                                    receiveThread.IsBackground = true;
                                    receiveThread.Start(listener.Accept());
                                }
                            }
                            catch (Exception)
                            {
                                //监听已关闭
                            }
                        });
                        acceptThread.IsBackground = true;
                        acceptThread.Start();
                    }
                    catch (Exception exp)
                    {
                        LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        log.ErrWriter(exp, false);
                        Alert.Show("无法建立连接：" + exp.Message, teachMain);
                        ConSocket.conSocket = null;
                        ConSocket.serverSocket = null;
                        ConSocket.serverSocketImg = null;
                    }
                }
        }

        /// <summary>
        /// 检测当前的端口是否已经被使用
        /// </summary>
        /// <returns></returns>
        public static List<int> PortIsUsed()
        {
            // Collects the ports in use locally: TCP listeners, UDP listeners and the local side
            // of active TCP connections. A port can appear more than once, which does not affect
            // the lookup in PortIsAvailable.
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipProperties.GetActiveTcpListeners();//获取所有活动的 TCP 侦听器的终结点
            IPEndPoint[] udpEndPoints = ipProperties.GetActiveUdpListeners();//获取本地计算机上所有活动的 UDP 侦听器的终结点信息
            TcpConnectionInformation[] tcpConnections = ipProperties.GetActiveTcpConnections();//获取有关本地计算机上活动 TCP 连接的信息
            List<int> allPorts = new List<int>();
            foreach (IPEndPoint endPoint in ipEndPoints)
                allPorts.Add(endPoint.Port);

            foreach (IPEndPoint endPoint in udpEndPoints)
                allPorts.Add(endPoint.Port);

            foreach (TcpConnectionInformation conn in tcpConnections)
                allPorts.Add(conn.LocalEndPoint.Port);

            return allPorts;
        }

        /// <summary>
        /// Returns true when the port appears nowhere in PortIsUsed's snapshot: inUse starts true
        /// and becomes false on the first match.
        /// </summary>
        public static bool PortIsAvailable(int port)
        {
            bool inUse = true;
            List<int> allPorts = PortIsUsed();
            foreach (int p in allPorts)
            {
                if (p == port)
                {
                    inUse = false;
                    break;
                }
            }
            return inUse;
        }

        /// <summary>
        /// Scans from beginPort up to but not including maxPort and returns the first free port, or
        /// -1. Each candidate takes a new system snapshot through PortIsAvailable. For 8000 to 8999
        /// with 8000 and 8001 taken, it returns 8002.
        /// </summary>
        public static int GetFirstAvailablePort(int beginPort, int maxPort)
        {
            int port = beginPort;
            for (int i = port; i < maxPort; i++)
            {
                if (PortIsAvailable(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Fills the fields from the chosen entry: the account comes from Uid, and the password is
        /// read again from users.ini and decoded. An empty stored password clears the remember box
        /// and focuses the password box; otherwise the box is ticked and focus goes to the login
        /// button.
        /// </summary>
        private void cmbUserId_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cbbAccount.SelectedItem as ComboBoxItem;

            IniFiles files = new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini");
            string password = files.ReadString(item.Uid, "PASSWORD", "");
            txtAccount.Text = item.Uid;
            cbbAccount.Text = item.Content.ToString();
            txtPassword.Password = StringHelper.symmetry_Decode(password, "YOUR_KEY");

            if (string.IsNullOrEmpty(txtPassword.Password))
            {
                chkRememberPass.IsChecked = false;
                txtPassword.Focus();
            }
            else
            {
                chkRememberPass.IsChecked = true;
                btnLogin.Focus();
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the password box logs in as if the button had been clicked.
            if (e.Key == Key.Return)
            {
                btnLogin_Click(sender, e);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the on-screen keyboard, preferring an osk.exe in the application folder over the
        /// system one, and only when no process named osk is running. Launch errors are ignored,
        /// and focus returns to the account box with its text selected.
        /// </summary>
        private void accountKeyboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\osk.exe");
                if (fi.Exists)
                {
                    Process[] oskProcesses = System.Diagnostics.Process.GetProcessesByName("osk");
                    if (oskProcesses.Length == 0)
                    {
                        System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\osk.exe");
                    }
                }
                else
                {
                    Process[] oskProcesses = System.Diagnostics.Process.GetProcessesByName("osk");
                    if (oskProcesses.Length == 0)
                    {
                        System.Diagnostics.Process.Start("osk.exe");
                    }
                }
            }
            catch (Exception)
            {
            }

            txtAccount.Focus();
            txtAccount.SelectAll();
        }

        /// <summary>
        /// Same as accountKeyboard_Click, but afterwards focuses the password box and selects its
        /// content.
        /// </summary>
        private void passwordKeyboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\osk.exe");
                if (fi.Exists)
                {
                    Process[] oskProcesses = System.Diagnostics.Process.GetProcessesByName("osk");
                    if (oskProcesses.Length == 0)
                    {
                        System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "\\osk.exe");
                    }
                }
                else
                {
                    Process[] oskProcesses = System.Diagnostics.Process.GetProcessesByName("osk");
                    if (oskProcesses.Length == 0)
                    {
                        System.Diagnostics.Process.Start("osk.exe");
                    }
                }
            }
            catch (Exception)
            {
            }

            txtPassword.Focus();
            txtPassword.SelectAll();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing the left button anywhere that reaches this
            // handler.
            DragMove();
        }

        private void txtAccount_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab or Enter in the account box moves focus to the password box.
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                txtPassword.Focus();
            }
        }


        /// <summary>
        /// Switches to the QR panel and asks the server for a session with flag=1. On code "200" it
        /// encodes a JSON payload holding that sessionId into a QR image and starts
        /// loginWatchWorker to poll for the scan. Any other reply shows an error and leaves the QR
        /// panel without a code. If the worker is already running, RunWorkerAsync throws and the
        /// exception is only logged.
        /// </summary>
        private void btnQR_Click(object sender, RoutedEventArgs e)
        {
            //背景切换
            grdMainLogin.Visibility = Visibility.Collapsed;
            grdQR.Visibility = Visibility.Visible;
            BitmapImage newBitmapImage = new BitmapImage();
            newBitmapImage.BeginInit();
            newBitmapImage.UriSource = new Uri("pack://application:,,,/skin/login/QR_background.png", UriKind.RelativeOrAbsolute);
            newBitmapImage.EndInit();
            imgBackground.ImageSource = newBitmapImage;

            try
            {
                string qr = "";
                ServerHelper serverPost = new ServerHelper();
                string postDataStr = "flag=1";
                string strJsonResult = serverPost.PostData_test(ServerConfig.SERVER_verifyLogin, postDataStr);
                if (strJsonResult == "01")
                {
                    LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                    log.ErrWriter("调用生成sessionId的接口时发生异常");
                    Alert.Show("网络连接不畅，请稍后再试", this);
                    return;
                }
                else
                {
                    Newtonsoft.Json.Linq.JObject jRoot = Newtonsoft.Json.Linq.JObject.Parse(strJsonResult);
                    string code = jRoot["code"].ToString();

                    if ("200".Equals(code.Trim()))
                    {
                        sessionId = jRoot["result"].ToString();
                        qr = "{\"module_code\":\"009051\",\"sessionId\":\"" + sessionId + "\"}";
                    }
                    else
                    {
                        LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        log.ErrWriter("调用生成sessionId的接口时发生异常，返回信息：" + jRoot["msg"].ToString());
                        Alert.Show("生成二维码失败，请重试", this);
                        return;
                    }
                }

                QRCodeEncoder encoder = new QRCodeEncoder();
                encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                // Each QR module is drawn 4 pixels wide, with error correction level M.
                encoder.QRCodeScale = 4;
                encoder.QRCodeVersion = 0;
                encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                System.Drawing.Bitmap bitmap = encoder.Encode(qr);
                IntPtr ptr = bitmap.GetHbitmap();
                ImageSource gradeImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                imgQR.Source = gradeImageSource;
                loginWatchWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                //写入错误日志;
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Returns to the password panel and asks the polling worker to stop; the worker notices at
        /// the top of its next loop pass.
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            grdMainLogin.Visibility = Visibility.Visible;
            grdQR.Visibility = Visibility.Collapsed;

            BitmapImage newBitmapImage = new BitmapImage();
            newBitmapImage.BeginInit();
            newBitmapImage.UriSource = new Uri("pack://application:,,,/skin/login/background.png", UriKind.RelativeOrAbsolute);
            newBitmapImage.EndInit();
            imgBackground.ImageSource = newBitmapImage;

            if (loginWatchWorker.IsBusy)
            {
                loginWatchWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Polls the verify endpoint with flag=3 and the sessionId, with no pause between requests,
        /// until it answers code "200". A "01" reply is logged and retried, and other codes are
        /// retried silently. On success the UserAuth fields come from result, UserId from
        /// userAccount, and Result is true. Any exception ends the poll with Result false.
        /// </summary>
        private void loginWatchWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;

                bool isSuccessLogin = false;
                ServerHelper serverPost = new ServerHelper();
                string postDataStr = "flag=3";
                postDataStr = postDataStr + "&sessionId=" + sessionId;

                while (!isSuccessLogin)
                {
                    // Cancellation is seen only here, once per request, so a request in progress
                    // finishes before the worker stops.
                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }

                    string strJsonResult = serverPost.PostData_test(ServerConfig.SERVER_verifyLogin, postDataStr);
                    if (strJsonResult == "01")
                    {
                        LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                        log.ErrWriter("调用查询加载页接口时发生异常");
                    }
                    else
                    {
                        Newtonsoft.Json.Linq.JObject jRoot = Newtonsoft.Json.Linq.JObject.Parse(strJsonResult);
                        string code = jRoot["code"].ToString();

                        if ("200".Equals(code.Trim()))
                        {
                            Newtonsoft.Json.Linq.JObject jPacket = jRoot["result"] as Newtonsoft.Json.Linq.JObject;

                            UserAuth.openId = jPacket["openId"].ToString();
                            UserAuth.access_token = jPacket["token"].ToString();
                            UserAuth.expire_time = jPacket["expire_time"].ToString();
                            UserAuth.refresh_token = jPacket["refresh_token"].ToString();
                            UserAuth.userHeadUrl = jPacket["userHeadUrl"].ToString();
                            UserAuth.userName = jPacket["userName"].ToString();
                            UserAuth.UserId = jPacket["userAccount"].ToString();
                            UserAuth.userRole = jPacket["userRole"].ToString();
                            UserAuth.userType = jPacket["userType"].ToString();
                            UserAuth.version = jPacket["version"].ToString();
                            isSuccessLogin = true;
                            e.Result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Result = false;
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread after the poll ends. Cancelled is checked first because reading
        /// Result of a cancelled run throws. A true result fills the account box from UserAuth and
        /// the password from users.ini, runs SetLoginInfo as the password path would, and records a
        /// usage event.
        /// </summary>
        private void loginWatchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    return;
                }

                if (e.Result == null)
                {
                    return;
                }

                if ((bool)e.Result == true)
                {
                    // SetLoginInfo saves the entry of the account in the boxes: that of the scanned user
                    txtAccount.Text = UserAuth.UserId;
                    txtPassword.Password = StringHelper.symmetry_Decode(new IniFiles(AppDomain.CurrentDomain.BaseDirectory + "\\users.ini").ReadString(UserAuth.UserId, "PASSWORD", ""), "YOUR_KEY");
                    // The remember box follows whether a stored password exists, so SetLoginInfo
                    // keeps that password rather than blanking it.
                    chkRememberPass.IsChecked = !string.IsNullOrEmpty(txtPassword.Password);
                    SetLoginInfo();

                    //埋点统计
                    Delegate_Function_Action func = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                    // BeginInvoke runs the statistics call on a pool thread without waiting for
                    // it.
                    func.BeginInvoke("SK_0042", "二维码登录", "1", null, null);
                }
            }
            catch (Exception ex)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        public static string GetLocalIP()
        {
            string ret = RunApp("route", "print", true);
            Match m = Regex.Match(ret, @"0.0.0.0\s+0.0.0.0\s+(\d+.\d+.\d+.\d+)\s+(\d+.\d+.\d+.\d+)");
            if (m.Success)
            {
                BBTPublic.CurrentIp = m.Groups[2].Value;
                return m.Groups[2].Value;
            }
            else
            {
                try
                {

                    using (System.Net.Sockets.TcpClient c = new System.Net.Sockets.TcpClient())
                    {
                        c.Connect("www.baidu.com", 80);

                        string IP = ((System.Net.IPEndPoint)c.Client.LocalEndPoint).Address.ToString();
                        BBTPublic.CurrentIp = IP;
                        c.Close();
                        return IP;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs a console program hidden with standard output redirected. It waits 100 ms, kills
        /// the program if it is still running, then reads the output to its end. On any exception
        /// it returns the exception message in place of output, on which a caller's pattern match
        /// simply fails.
        /// </summary>
        static public string RunApp(string filename, string arguments, bool recordLog)
        {
            try
            {
                if (recordLog)
                {
                    Trace.WriteLine(filename + " " + arguments);
                }
                Process proc = new Process();
                proc.StartInfo.FileName = filename;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.Arguments = arguments;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.UseShellExecute = false;
                proc.Start();

                using (System.IO.StreamReader sr = new System.IO.StreamReader(
                       proc.StandardOutput.BaseStream, Encoding.Default))
                {
                    Thread.Sleep(100);
                    if (!proc.HasExited)
                    {
                        proc.Kill();
                    }
                    string txt = sr.ReadToEnd();
                    sr.Close();
                    if (recordLog) Trace.WriteLine(txt);
                    return txt;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return ex.Message;
            }
        }

        private void txtAccount_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void imgValidCode_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the captcha image replaces both the code and its picture.
            validCode = new ValidCode(4, ValidCode.CodeType.NormalCode);
            System.Drawing.Image img = System.Drawing.Image.FromStream(validCode.CreateCheckCodeImage());
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img);
            IntPtr ptr = bitmap.GetHbitmap();
            ImageSource gradeImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            imgValidCode.Source = gradeImageSource;
        }

        private void txtValidCode_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse down clears the box, placeholder text included.
            txtValidCode.Text = "";
        }

        private void txtValidCode_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus while empty puts the placeholder text back.
            if (txtValidCode.Text == "")
            {
                txtValidCode.Text = "请输入验证码";
            }
        }

    }
}
