/*
 * Fills the window's tile lists for courseware, lesson plans and homework, and handles clicks on
 * those tiles. Bind_Data and queryHomework fetch records, either through ResourseHelper or by
 * posting to the server and parsing its JSON reply. They build one LessonView per named record
 * plus a trailing UploadControl, then swap the list's ItemsSource, wrapping UI work in
 * Dispatcher.Invoke so the fetching can run off the UI thread; Bind_Data_2 touches controls
 * directly. Tile handlers open modal dialogs behind gridMask and reload homework after a change,
 * deletion runs on a BackgroundWorker, Image_Click keeps one tile operational, and LoadPackList
 * fills packageList.
 */
using bbtPublic;
using zalveza.beike;
using zalveza.mycontrol;
using zalveza.PublicClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace zalveza
{
    /// <summary>
    /// BeikeMain.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeMain : Window
    {
        /// <summary>
        /// Rebuilds either the lesson-plan list (list_ja, type "2") or the courseware list
        /// (list_kj, type "1" plus types "4" and "3"). UI work goes through Dispatcher.Invoke,
        /// which is synchronous, so each tile exists before the next step reads _List.
        /// </summary>
        public void Bind_Data(string resType)
        {
            // Types "4" and "3" are folded into "1" before anything else runs, so every later test
            // for "4" or "3" in this method is never true. Courseware and materials share the
            // list_kj tiles, which the "1" query fills with all three types.
            if (resType == "4" || resType == "3")
            {
                resType = "1";
            }

            // One log object per call, named by the current day, collects the timing lines written
            // below.
            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));

            // Times only the first query. The stopwatch is restarted before the extra type "4" and
            // "3" queries, so the two log lines measure separate work.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            List<ResourseInfo> resList = ResourseHelper.loadResourse(BBTPublic.PackID, resType);
            sw.Stop();
            // After the folding above, a call with "1", "3" or "4" logs as courseware and "2" logs
            // as lesson plans. Any other value writes no first timing line.
            if(resType == "2")
                log.LogWriter("查询教案用时：" + sw.Elapsed.TotalMilliseconds.ToString() + " ms", false);
            else if(resType == "1")
                log.LogWriter("查询课件用时：" + sw.Elapsed.TotalMilliseconds.ToString() + " ms", false);
            

            // The empty-state tip is chosen from the record count, not from the tile count,
            // because the upload tile is always added later and would hide an empty result.
            if (resType.Equals("2"))
            {
                if (resList.Count == 0)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        list_ja.Visibility = System.Windows.Visibility.Hidden;
                        tips_ja.Visibility = System.Windows.Visibility.Visible;
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        list_ja.Visibility = System.Windows.Visibility.Visible;
                        tips_ja.Visibility = System.Windows.Visibility.Hidden;
                    }));
                }
            }

            // Appends type "4" records and then type "3" records after the type "1" records, so
            // the courseware tiles appear in that order. For example, 2, 1 and 3 records give
            // tiles 1–2 of type "1", tile 3 of type "4" and tiles 4–6 of type "3".
            if (resType.Equals("1") || resType.Equals("3") || resType.Equals("4"))
            {
                sw.Restart();
                List<ResourseInfo> resList1 = null;
                if (resType.Equals("1") || resType.Equals("3"))
                {
                    resList1 = ResourseHelper.loadResourse(BBTPublic.PackID, "4");
                    for (int i = 0; i < resList1.Count; i++)
                    {
                        resList.Add(resList1[i]);
                    }

                    resList1 = ResourseHelper.loadResourse(BBTPublic.PackID, "3");
                    for (int i = 0; i < resList1.Count; i++)
                    {
                        resList.Add(resList1[i]);
                    }
                }
                // The material timing line is written for every courseware call and covers both
                // appended queries together.
                sw.Stop();
                log.LogWriter("查询素材用时：" + sw.Elapsed.TotalMilliseconds.ToString() + " ms", false);

                // The count here includes the appended records, so the tip shows only when all
                // three queries return nothing.
                if (resList.Count == 0)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        list_kj.Visibility = System.Windows.Visibility.Hidden;
                        tips_kj.Visibility = System.Windows.Visibility.Visible;
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        list_kj.Visibility = System.Windows.Visibility.Visible;
                        tips_kj.Visibility = System.Windows.Visibility.Hidden;
                    }));
                }


            }

            // Exceptions raised while building tiles, including ones rethrown from inside
            // Dispatcher.Invoke, are written to the error log, and the list keeps its previous
            // contents.
            try
            {
                List<object> _List = new List<object>();
                foreach (var temp in resList)
                {
                    // Records whose name is the empty string get no tile. A null name is not equal
                    // to "" and still gets one.
                    if (temp.resName != "")
                    {
                        // Each tile is created on the UI thread because it is a WPF control. The
                        // lambda captures the loop variable temp, and since Invoke blocks until
                        // the lambda finishes, it sees the current record.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            LessonView view = new LessonView(temp);
                            view.Height = 130;
                            view.Width = 100;
                            view.Margin = new Thickness(20, 20, 20, 40);
                            view.Tag = temp;
                            // The tile keeps the folded resType ("1" or "2"), which Image_Click
                            // later uses to decide which list holds the selected tile.
                            view.resType = resType;
                            view.ImageClick += new LessonView.ImageClickEventHandler(Image_Click);
                            view.DeleteClick += new LessonView.DeleteClickEventHandler(DeleteClick);
                            // Double-click and the edit button both go to OpenClick.
                            view.EditClick += new LessonView.EditClickEventHandler(OpenClick);
                            view.DoubleClick += new LessonView.DoubleClickEventHandler(OpenClick);
                            view.IsloadImage = true;
                            _List.Add(view);
                        }));
                    }
                }


                // The upload tile is always appended last, so the list ends with it even when no
                // record produced a tile.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    UploadControl addView = new UploadControl();
                    // Only "1" and "2" set the label. With the folding above, no other value
                    // reaches here unless an unexpected type was passed, and then the control's
                    // default text stays.
                    if (resType.Equals("1"))
                    {
                        addView.AddTxtName = "点击上传课件";
                    }
                    if (resType.Equals("2"))
                    {
                        addView.AddTxtName = "点击上传教案";
                    }

                    // The tile carries the resource type in Tag so the shared upload_Click handler
                    // can tell which kind of upload was clicked.
                    addView.Tag = resType;
                    addView.MouseUpEvent += new UploadControl.MouseUpEventHandler(upload_Click);
                    addView.UploadEvent += new UploadControl.ClickRoutedEventArgs(upload_Click);
                    addView.Height = 130;
                    addView.Width = 100;
                    addView.Margin = new Thickness(20, 20, 20, 40);
                    _List.Add(addView);
                    if (resType.Equals("1") || resType.Equals("3") || resType.Equals("4"))
                    {
                        // ItemsSource is cleared before the new list is attached, which drops the
                        // old tiles from the control before the rebuilt set is shown.
                        list_kj.ItemsSource = null;
                        list_kj.ItemsSource = _List;
                    }
                    if (resType.Equals("2"))
                    {
                        list_ja.ItemsSource = null;
                        list_ja.ItemsSource = _List;
                    }
                }));
            }
            catch (Exception ex)
            {
                LogText log1 = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log1.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Loads the homework records of one package from the server and rebuilds list_sc. It also
        /// stores the records and their count in HomeworkList and HomeworkCount, which are set even
        /// when the request failed, to an empty list and 0.
        /// </summary>
        private void queryHomework(string packageID)
        {
            List<ResourseInfo> resList = new List<ResourseInfo>();
            ServerHelper serverHelper = new ServerHelper();
            StringBuilder param = new StringBuilder();
            param.Append("packageId=" + packageID);
            LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            // The reply string "01" is handled as a failed request and leaves resList empty. Any
            // other reply is parsed as JSON with a "code" field and a "result" array.
            string json = serverHelper.PostData_test(ServerConfig.SERVER_HOMEWORK_QUERY_URL, param.ToString());//查询作业
            sw.Stop();
            log.LogWriter("查询作业用时：" + sw.Elapsed.TotalMilliseconds.ToString() + " ms", false);

            if (json == "01")
            {

            }
            else
            {
                //解析返回的JSON数据
                Object stu = JsonConvert.DeserializeObject(json);//获取返回的 stu 字符串
                JObject item = JObject.Parse(json);//对json数据进行解析
                string code = item["code"].ToString();
                // Only code "200" is read. Whitespace around the code is trimmed first, so " 200 "
                // counts as success.
                if ("200".Equals(code.Trim()))//返回成功
                {

                    JArray itemResult = (JArray)item["result"];//对json数据中的result数组进行解析
                    // A missing "result" is treated like an empty one, and the list ends up with
                    // just the add tile.
                    if(itemResult != null)
                    {
                        foreach (JObject returnData in itemResult)
                        {
                            ResourseInfo res = new ResourseInfo();
                            // The title is shown as the tile name and the content as its tooltip.
                            // A record with an empty title is skipped later when tiles are built.
                            res.resName = returnData["workTitle"].ToString();
                            res.toopTip = returnData["workContent"].ToString();

                            res.resExt = "";
                            // Every homework record is marked type "20", which routes its tile in
                            // Image_Click to the list_sc branch.
                            res.resType = "20";
                            res.resId = returnData["workId"].ToString();
                            res.jjyResId = "";
                            // The server time is parsed with Convert.ToDateTime using the current
                            // culture and re-rendered as "yyyy-MM-dd HH:mm" for display.
                            res.CreateTime = Convert.ToDateTime(returnData["createTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                            // Field f1 holds the sent state. Only the exact value "1", after
                            // trimming, is treated as sent when the tile's button text is picked
                            // below.
                            res.isSent = returnData["f1"].ToString().Trim();
                            res.ImageUrl_2 = "skin/FileType/homework.png";
                            resList.Add(res);
                        }
                    }
                }
            }
            // These fields are assigned before the tiles are built, so other code reading them
            // sees the new records even if tile creation later fails.
            HomeworkCount = resList.Count;
            HomeworkList = resList;
            List<object> _List = new List<object>();
            // largeView is declared outside the loop and assigned inside the synchronous Invoke,
            // so after each Invoke returns it holds the tile just built for temp.
            LessonView largeView = null;
            foreach (var temp in resList)
            {
                if (temp.resName != "")
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        largeView = new LessonView(temp);
                        largeView.Height = 130;
                        largeView.Width = 100;
                        largeView.Margin = new Thickness(20, 20, 20, 40);
                        largeView.Tag = temp;
                        largeView.resType = "20";
                        largeView.ImageClick += new LessonView.ImageClickEventHandler(Image_Click);
                        // Homework tiles use the homework-specific delete, open and check handlers
                        // instead of the resource ones used by Bind_Data.
                        largeView.DeleteClick += new LessonView.DeleteClickEventHandler(DeleteHomeworkClick);
                        largeView.EditClick += new LessonView.EditClickEventHandler(OpenHomeworkClick);
                        largeView.DoubleClick += new LessonView.DoubleClickEventHandler(OpenHomeworkClick);
                        largeView.CheckClick += new LessonView.CheckClickEventHandler(CheckHomeworkClick);
                        largeView.IsloadImage = true;
                        // A sent homework gets the view label "查看"; an unsent one gets the edit
                        // label "编辑".
                        if (temp.isSent == "1")
                            largeView.btnEdit_3.Text = "查看";
                        else
                            largeView.btnEdit_3.Text = "编辑";
                    }));

                    // Runs after Invoke has returned, which is why largeView is already the new
                    // tile at this point.
                    _List.Add(largeView);
                }
            }


            // Unlike Bind_Data, this whole block including the visibility choice runs in one
            // Invoke, because list_sc and tips_sc are UI elements.
            this.Dispatcher.Invoke(new Action(() =>
            {
                UploadControl addView = new UploadControl();
                addView.AddTxtName = "点击添加作业";
                addView.MouseUpEvent += new UploadControl.MouseUpEventHandler(AddHomework_Click);
                addView.UploadEvent += new UploadControl.ClickRoutedEventArgs(AddHomework_Click);
                addView.Height = 130;
                addView.Width = 100;
                addView.Margin = new Thickness(20, 20, 20, 40);
                _List.Add(addView);

                // As in Bind_Data, the choice uses the record count, so the trailing add tile
                // never hides the empty-state tip.
                if (resList.Count == 0)
                {
                    list_sc.Visibility = System.Windows.Visibility.Hidden;
                    tips_sc.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    list_sc.Visibility = System.Windows.Visibility.Visible;
                    tips_sc.Visibility = System.Windows.Visibility.Hidden;
                }
                list_sc.ItemsSource = null;
                list_sc.ItemsSource = _List;
            }));
        }


        /// <summary>
        /// Opens the clicked homework for editing in a modal Homework window. list_sc is reloaded
        /// only when the window reports success, through DialogResult being true.
        /// </summary>
        private void OpenHomeworkClick(object sender, RoutedEventArgs e)
        {
            Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            // The usage statistic is sent through the delegate's BeginInvoke, so the click does
            // not wait for it. The null callback and state mean its result is never collected.
            d.BeginInvoke("SK_0036", "打开作业", "1", null, null);

            LessonView item = (LessonView)sender;
            ResourseInfo info = (ResourseInfo)item.Tag;
            Homework win = new Homework(info);
            win.Owner = this;
            // gridMask is shown only while the modal dialog is open. ShowDialog blocks, so the
            // next line hides it after the dialog closes.
            gridMask.Visibility = Visibility.Visible;
            win.ShowDialog();
            gridMask.Visibility = Visibility.Hidden;
            if (win.DialogResult == true)
            {
                queryHomework(BBTPublic.PackID);
            }
        }

        /// <summary>
        /// 新增作业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddHomework_Click(object sender, RoutedEventArgs e)
        {
            Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
            d.BeginInvoke("SK_0034", "新增作业", "1", null, null);
            // The parameterless Homework constructor opens an empty form, as opposed to
            // OpenHomeworkClick, which passes the existing record.
            Homework i = new Homework();
            i.Owner = this;
            gridMask.Visibility = Visibility.Visible;
            i.ShowDialog();
            gridMask.Visibility = Visibility.Hidden;
            if (i.DialogResult == true)
            {
                queryHomework(BBTPublic.PackID);
            }
        }

        /// <summary>
        /// 删除作业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteHomeworkClick(object sender, RoutedEventArgs e)
        {
            LessonView item = (LessonView)sender;
            ResourseInfo res = item.Tag as ResourseInfo;

            // When the shared single-login flag is set, the user only gets a re-login alert and
            // nothing is deleted.
            if (BBTPublic.SingleLogin)
            {
                Alert.Show("您的账号已在其他地方登录，请重新登录!", this);
            }
            else
            {
                // CheckIsSent makes a synchronous server call on this thread before the prompt, so
                // the warning about students having the work reflects the server's current state.
                if (CheckIsSent(res.resId))
                {
                    if (MessageBoxX.Show("系统提示", "作业已发送给学生，确定要删除吗？", this) == false) return;
                }
                else
                {
                    if (MessageBoxX.Show("系统提示", "确定要删除吗？", this) == false) return;
                }

                Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                // The statistic is recorded only after the user has confirmed the delete.
                d.BeginInvoke("SK_0040", "删除作业", "1", null, null);

                System.ComponentModel.BackgroundWorker deleteHomeworkWorker = new System.ComponentModel.BackgroundWorker();
                deleteHomeworkWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(deleteHomeworkWorker_DoWork);
                deleteHomeworkWorker.WorkerReportsProgress = true;
                deleteHomeworkWorker.WorkerSupportsCancellation = true;
                deleteHomeworkWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(deleteHomeworkWorker_RunWorkerCompleted);
                // The record is passed as the worker argument, so DoWork reads it from e.Argument
                // instead of touching UI objects.
                deleteHomeworkWorker.RunWorkerAsync(res);
                // ShowDialog blocks here while still pumping messages, which lets
                // RunWorkerCompleted run on this thread and hide the dialog.
                this.loading.ShowDialog();
            }
        }


        /// <summary>
        /// Runs on a worker thread. It sets e.Result to the deleted record only when the server
        /// replies with code "200"; the "01" reply and every other code give null, which the
        /// completed handler reports as a failure.
        /// </summary>
        void deleteHomeworkWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ResourseInfo res = e.Argument as ResourseInfo;

            ServerHelper serverHelper = new ServerHelper();
            string json = "";

            serverHelper = new ServerHelper();
            StringBuilder param = new StringBuilder();
            param = new StringBuilder();
            param.Append("workId=" + res.resId);
            // The homework is identified to the server by its workId, taken from resId.
            json = serverHelper.PostData_test(ServerConfig.SERVER_HOMEWORK_DELETE_URL, param.ToString());//删除作业
            if (json == "01")
            {
                e.Result = null;
            }
            else
            {
                //解析返回的JSON数据
                JObject item = JObject.Parse(json);//对json数据进行解析
                string code = item["code"].ToString();
                if ("200".Equals(code.Trim()))//返回成功
                {
                    e.Result = res;
                }
                else
                {
                    e.Result = null;
                }
            }
        }

        /// <summary>
        /// Runs after the worker finishes. A JSON parse error in DoWork arrives here as e.Error
        /// instead of being thrown.
        /// </summary>
        void deleteHomeworkWorker_RunWorkerCompleted(object sender,
        System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Hiding the loading dialog ends the wait in DeleteHomeworkClick before the list is
            // reloaded or the alert is shown.
            loading.Hide();
            // A worker error or a null result is a failure. The tiles are reloaded only after a
            // confirmed delete.
            if (e.Error == null && e.Result != null)
            {
                queryHomework(BBTPublic.PackID);
            }
            else
            {
                Alert.Show("删除失败，请重试！", this);
            }
        }

        /// <summary>
        /// 检查作业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckHomeworkClick(object sender, RoutedEventArgs e)
        {
            // Opens the check window for a homework, but only after the server confirms it has
            // been sent to at least one class.
            LessonView item = (LessonView)sender;
            ResourseInfo info = (ResourseInfo)item.Tag;
            // For a record of type "21", the id and type are copied into the window's ResourseInfo
            // and resList members and the window closes with DialogResult true, handing the
            // selection back to whoever opened it.
            if (info.resType.ToString() == "21")
            {
                ResourseInfo = new ResourseInfo();
                ResourseInfo.resId = info.resId;
                ResourseInfo.resType = info.resType;
                resList.Add(ResourseInfo);
                DialogResult = true;
                this.Close();
                return;
            }
            if (CheckIsSent(info.resId))
            {
                Delegate_Function_Action d = new Delegate_Function_Action(FunctionStatistic.Function_Action);
                d.BeginInvoke("SK_0041", "检查作业", "1", null, null);
                CheckWork win = new CheckWork(info.resId);
                win.Owner = this;
                gridMask.Visibility = Visibility.Visible;
                win.ShowDialog();
                gridMask.Visibility = Visibility.Hidden;
            }
            else
            {
                // An unsent homework cannot be checked, so the user only gets an alert.
                Alert.Show("作业未发送给学生，无法检查", this);
            }
        }


        /// <summary>
        /// 查询作业是否已经发送
        /// </summary>
        /// <param name="workPackID">作业包ID</param>
        /// <returns></returns>
        private bool CheckIsSent(string workPackID)
        {
            ServerHelper serverHelper = new ServerHelper();
            StringBuilder param = new StringBuilder();
            // The id is sent as workPackageId. Callers pass the homework's resId.
            param.Append("workPackageId=" + workPackID);

            string json = serverHelper.PostData_test(ServerConfig.SERVER_Get_WorkClassList, param.ToString());//查询作业班级列表
            if (json == "01")
            {
                return false;
            }
            else
            {
                //解析返回的JSON数据
                Object stu = JsonConvert.DeserializeObject(json);//获取返回的 stu 字符串
                JObject item = JObject.Parse(json);//对json数据进行解析
                string code = item["code"].ToString();
                if ("200".Equals(code.Trim()))//返回成功
                {

                    JArray itemResult = (JArray)item["result"];//对json数据中的result数组进行解析
                    if (itemResult != null && itemResult.Count > 0)
                    {
                        //存在班级列表，说明作业已经发送
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Synchronous, UI-thread variant of Bind_Data that inserts an extra tile, largeView, just
        /// before the upload tile. It folds only "4" into "1", adds only type "4" records and not
        /// type "3", and always shows the list and hides the tip regardless of count.
        /// </summary>
        public void Bind_Data_2(string resType, LessonView largeView)
        {
            if (resType == "4")
            {
                resType = "1";
            }

            List<ResourseInfo> resList = ResourseHelper.loadResourse(BBTPublic.PackID, resType);

            // After the fold, resType is never "4" here, so only the "1" test decides whether type
            // "4" records are appended.
            if (resType.Equals("4") || resType.Equals("1"))
            {
                if (resType.Equals("1"))
                {
                    List<ResourseInfo> resList1 = ResourseHelper.loadResourse(BBTPublic.PackID, "4");
                    for (int i = 0; i < resList1.Count; i++)
                    {
                        resList.Add(resList1[i]);
                    }
                }
            }

            if (resType.Equals("2"))
            {
                // No count check: the list is always shown, because it will at least contain
                // largeView and the upload tile.
                list_ja.Visibility = System.Windows.Visibility.Visible;
                tips_ja.Visibility = System.Windows.Visibility.Hidden;
            }

            if (resType.Equals("1") || resType.Equals("4"))
            {
                list_kj.Visibility = System.Windows.Visibility.Visible;
                tips_kj.Visibility = System.Windows.Visibility.Hidden;
            }

            try
            {
                List<object> _List = new List<object>();
                foreach (var temp in resList)
                {
                    if (temp.resName != "")
                    {

                        // Controls are created directly without Dispatcher.Invoke, so this method
                        // must be called on the UI thread.
                        LessonView view = new LessonView(temp);
                        view.Height = 130;
                        view.Width = 100;
                        view.Margin = new Thickness(20, 20, 20, 40);
                        view.Tag = temp;
                        view.resType = resType;
                        view.ImageClick += new LessonView.ImageClickEventHandler(Image_Click);
                        view.DeleteClick += new LessonView.DeleteClickEventHandler(DeleteClick);
                        view.EditClick += new LessonView.EditClickEventHandler(OpenClick);
                        view.DoubleClick += new LessonView.DoubleClickEventHandler(OpenClick);
                        view.IsloadImage = true;
                        _List.Add(view);

                    }
                }

                // The caller's tile sits after the loaded resources and before the upload tile.
                // For example, with 3 loaded records it becomes the fourth item.
                _List.Add(largeView);

                UploadControl addView = new UploadControl();
                if (resType.Equals("1") || resType.Equals("4"))
                {
                    addView.AddTxtName = "点击上传课件";
                }
                if (resType.Equals("2"))
                {
                    addView.AddTxtName = "点击上传教案";
                }
                addView.Tag = resType;
                addView.MouseUpEvent += new UploadControl.MouseUpEventHandler(upload_Click);
                addView.UploadEvent += new UploadControl.ClickRoutedEventArgs(upload_Click);
                addView.Height = 130;
                addView.Width = 100;
                addView.Margin = new Thickness(20, 20, 20, 40);
                _List.Add(addView);
                if (resType.Equals("1") || resType.Equals("4"))
                {
                    list_kj.ItemsSource = null;
                    list_kj.ItemsSource = _List;
                }
                if (resType.Equals("2"))
                {
                    list_ja.ItemsSource = null;
                    list_ja.ItemsSource = _List;
                }



            }
            catch (Exception ex)
            {
                LogText log = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                log.ErrWriter(ex);
            }
        }

        /// <summary>
        /// Makes the clicked tile the only operational one across all five lists. It marks the
        /// clicked tile first and then clears every other LessonView, choosing the branch by the
        /// tile's resType.
        /// </summary>
        private void Image_Click(object sender, EventArgs e)
        {
            LessonView view = sender as LessonView;

            view.IsOperational = true;

            //重置其他按钮的状态
            //list1                                           
            if (view.resType.Equals("1") || view.resType.Equals("4"))
            {
                // Items that are not LessonView, such as the trailing UploadControl, become null
                // through the as cast and are skipped.
                for (int i = 0; i < list_kj.Items.Count; i++)
                {
                    LessonView item = list_kj.Items[i] as LessonView;

                    if (item != null)
                    {
                        // Tag holds the ResourseInfo, and the comparison is by object reference,
                        // so only the tile bound to this exact record keeps its state.
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

                for (int i = 0; i < list_ja.Items.Count; i++)
                {
                    LessonView item = list_ja.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_sc.Items.Count; i++)
                {
                    LessonView item = list_sc.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_dx.Items.Count; i++)
                {
                    LessonView item = list_dx.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_xt.Items.Count; i++)
                {
                    LessonView item = list_xt.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

            }

            //list2
            if (view.resType.Equals("2"))
            {
                for (int i = 0; i < list_ja.Items.Count; i++)
                {
                    LessonView item = list_ja.Items[i] as LessonView;

                    if (item != null)
                    {
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

                for (int i = 0; i < list_kj.Items.Count; i++)
                {
                    LessonView item = list_kj.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_sc.Items.Count; i++)
                {
                    LessonView item = list_sc.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_dx.Items.Count; i++)
                {
                    LessonView item = list_dx.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_xt.Items.Count; i++)
                {
                    LessonView item = list_xt.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }
            }

            //list3
            if (view.resType.Equals("20"))
            {
                for (int i = 0; i < list_sc.Items.Count; i++)
                {
                    LessonView item = list_sc.Items[i] as LessonView;

                    if (item != null)
                    {
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

                for (int i = 0; i < list_kj.Items.Count; i++)
                {
                    LessonView item = list_kj.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_ja.Items.Count; i++)
                {
                    LessonView item = list_ja.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_dx.Items.Count; i++)
                {
                    LessonView item = list_dx.Items[i] as LessonView;

                    if (item != null)
                    {
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

                for (int i = 0; i < list_xt.Items.Count; i++)
                {
                    LessonView item = list_xt.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }
            }

            //list4
            if (view.resType.Equals("21"))
            {
                for (int i = 0; i < list_sc.Items.Count; i++)
                {
                    LessonView item = list_sc.Items[i] as LessonView;

                    if (item != null)
                    {
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

                for (int i = 0; i < list_kj.Items.Count; i++)
                {
                    LessonView item = list_kj.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_ja.Items.Count; i++)
                {
                    LessonView item = list_ja.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_dx.Items.Count; i++)
                {
                    LessonView item = list_dx.Items[i] as LessonView;
                    if (item != null)
                    {
                        item.IsOperational = false;
                    }
                }

                for (int i = 0; i < list_xt.Items.Count; i++)
                {
                    LessonView item = list_xt.Items[i] as LessonView;

                    if (item != null)
                    {
                        if (item.Tag == view.Tag)
                        {
                            continue;
                        }

                        item.IsOperational = false;
                    }

                }

            }


        }

        /// <summary>
        /// Requests the user's lesson packages for the current course and rebuilds packageList from
        /// the reply. Alerts go through Dispatcher.Invoke, so this method can run off the UI
        /// thread.
        /// </summary>
        private void LoadPackList()
        {
            ServerHelper serverHelper = new ServerHelper();


            string postData = "";
            // Both values come from the shared login state. userAccount and the course's articleId
            // must already be set before this runs.
            postData += "userAccount=" + LoginInfo.userInfo["userAccount"].ToString();
            postData += "&courseListId=" + LoginInfo.CourseInfo["articleId"].ToString();
            string json =
                serverHelper.PostData_test(ServerConfig.SERVER_getPackageList, //查询包列表
                postData);

            // An empty reply and the "01" reply both count as a failed load. The user is alerted
            // and packageList is left untouched.
            if (json == "01" || string.IsNullOrEmpty(json))
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show("备课包加载失败！", this);
                }));
                return;
            }

            //解析返回的JSON数据
            Object stu = JsonConvert.DeserializeObject(json);//获取返回的 stu 字符串
            JObject item = JObject.Parse(json);//对json数据进行解析
            string code = item["code"].ToString();
            if ("200".Equals(code.Trim()))//返回成功
            {
                JArray itemResult = (JArray)item["result"];//对json数据中的result数组进行解析
                if (itemResult != null)
                {
                    // packageList is replaced with a new collection only when "result" exists. A
                    // missing array keeps the previous list.
                    packageList = new System.Collections.ObjectModel.ObservableCollection<ResourseInfo>();

                    foreach (JObject returnData in itemResult)
                    {
                        ResourseInfo res = new ResourseInfo();
                        res.resId = returnData["packageId"].ToString();
                        res.resName = returnData["packageName"].ToString();
                        res.toopTip = returnData["packageName"].ToString();

                        // Package entries hide the delete, download and chosen markers that
                        // resource tiles use.
                        res.delVisible = System.Windows.Visibility.Collapsed;
                        res.downVisible = System.Windows.Visibility.Collapsed;
                        res.IsChosenVisible = System.Windows.Visibility.Collapsed;

                        // An empty f1 is read as "0". So f1 "" gives type 0 and f1 "2" gives type
                        // 2. A non-numeric f1 makes Convert.ToInt32 throw, and nothing in this
                        // method catches it.
                        res.packageType = Convert.ToInt32(returnData["f1"].ToString() == "" ? "0" : returnData["f1"].ToString());
                        // Type 0 packages are always listed with the plain folder icons. Other
                        // types are listed, with the alternate icons, only when the user owns the
                        // LearnersDong item.
                        if (res.packageType == 0)
                        {
                            res.imgPackageNormalSrc = "skin/FileType/Icon_Folder_normal.png";
                            res.imgPackageSrc = "skin/FileType/Icon_Folder_open.png";

                            packageList.Add(res);
                        }
                        else
                        {
                            if (UserItemsClass.IsItemsHave(UserItemsClass.LearnersDong))
                            {
                                res.imgPackageNormalSrc = "skin/FileType/Icon_Folder_normal1.png";
                                res.imgPackageSrc = "skin/FileType/Icon_Folder_open1.png";

                                packageList.Add(res);
                            }
                        }
                        // cnt is incremented for every result entry, including packages skipped by
                        // the item check above.
                        cnt++;
                    }
                }
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    Alert.Show("备课包加载失败！", this);
                }));
            }
        }

        #region ***排序***
        /// <summary>
        /// 比较备课包的位置
        /// </summary>
        /// <param name="number1"></param>
        /// <param name="number2"></param>
        /// <returns></returns>
        private int Comparison(ResourseInfo number1, ResourseInfo number2)
        {
            // The result is negative, zero or positive as the first package's succesNumber is
            // smaller, equal or larger, so sorting with it orders packages ascending. For example,
            // 3 and 5 give -2, and the package with 3 comes first.
            return number1.succesNumber - number2.succesNumber;
        }
        #endregion
    }
}
