/*
 * Lets the user pick classes that have students, then stops the running screen recording, renames
 * its mp4 file, uploads it and shares the uploaded resource with the picked classes. On load, the
 * class list from LoginInfo is filtered by one server query per class and shown as check boxes
 * whose Tag holds each class's JObject. The OK button collects the checked classes, moves the
 * recording file and passes its path to a BackgroundWorker. The worker posts the file as multipart
 * form data and fills _resinfo from the server's reply. When the worker completes on the UI
 * thread, shareClass sends _resinfo and the class lists in one GET request; when sharing fails, it
 * sets the successful field so a later OK click only shares again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;
using System.IO;
using bbtPublic;
using System.Windows.Threading;
using zalveza.PublicPage;
using System.Collections;
using System.Windows.Resources;
using System.Web;

namespace zalveza.mycontrol
{
    public partial class BatchlotShareClass : Window
    {
        /// <summary>
        /// Created in Window_Loaded; it runs uploadWorker_DoWork off the UI thread and
        /// uploadWorker_RunWorkerCompleted back on it.
        /// </summary>
        BackgroundWorker uploadWorker;//分享资源上传
        //录屏数据
        ResInfo _resinfo = null;//录屏数据ResInfo
        /// <summary>
        /// Set to true only by shareClass when a share attempt fails after an upload; btnOk_Click
        /// then calls shareClass directly with the _resinfo left by the earlier upload, without
        /// stopping or uploading the recording again.
        /// </summary>
        bool successful = false;//上传和批量分享是否成功
        /// <summary>
        /// Stays null with the parameterless constructor; btnOk_Click's first pass calls recordStop
        /// and reads bbtRecord.fileKey through it, so that path needs the other constructor.
        /// </summary>
        private zalveza.PublicPage.ScreenRecording _ScreenRecording = null;

        /// <summary>
        /// Rebuilt from the checked boxes on every OK click; each item is the class JObject that
        /// loadClassList_2 stored in a check box's Tag.
        /// </summary>
        private List<JObject> classlist;
        /// <summary>
        /// These five strings are comma-separated lists built by shareClass and sent as query
        /// values.
        /// </summary>
        private string classIds = "";
        private string recommendGradeId = "";
        private string recommendGrade = "";
        private string recommendClassId = "";
        private string recommendClass = "";
        /// <summary>
        /// Both boxes are hidden rather than closed, so the same instances can be shown again;
        /// uploading is shown modally while the worker runs.
        /// </summary>
        zalveza.WinLoading loading = new zalveza.WinLoading("班级信息查询中");//加载等待框
        zalveza.WinLoading uploading = new zalveza.WinLoading("正在分享");//加载等待框
        public BatchlotShareClass()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The recording passed here is the one btnOk_Click stops, renames and uploads.
        /// </summary>
        public BatchlotShareClass(zalveza.PublicPage.ScreenRecording screenRecording)
        {
            InitializeComponent();
            _ScreenRecording = screenRecording;
        }

        //关闭
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit true from the prompt closes the window; DialogResult can be set
            // only when this window was opened with ShowDialog, and false tells the caller nothing
            // was shared.
            bool? quit = MessageBoxX.Show("提示", "是否放弃分享？", this);
            if (quit == true)
            {
                DialogResult = false;
                Close();
            }
        }
        //拖动窗体
        private void grdTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        //确认
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // loadClassList_2 shows tbNoRes only when LoginInfo.classList is null or empty.
            if (tbNoRes.Visibility == Visibility.Visible)
            {
                MsgBoxEx messagebox = new MsgBoxEx(MsgBoxEx.MasBoxIcon.Error, "没有可选择的班级，请先绑定班级");
                messagebox.Show();
                return;
            }
            classlist = new List<JObject>();
            // Counts unchecked check boxes, while checked ones go into classlist.
            int unselected = 0;
            for (int i = 0; i < scrList.Children.Count; i++)
            {
                UIElement ue = scrList.Children[i];
                if (ue is CheckBox)
                {
                    CheckBox cb = (CheckBox)ue;
                    if (cb.IsChecked == true)
                    {
                        classlist.Add(cb.Tag as JObject);
                    }
                    else
                    {
                        unselected++;
                    }
                }

            }
            // Every child added by loadClassList_2 is a CheckBox, so the counts match when none is
            // checked: 3 boxes, none checked, gives 3 == 3. If every class was skipped for having
            // no students, the list is empty, 0 == 0, and this message shows.
            if (unselected == scrList.Children.Count)
            {
                MsgBoxEx messagebox = new MsgBoxEx(MsgBoxEx.MasBoxIcon.Error, "请至少选择一个班级");
                messagebox.Show();
                return;
            }
            // The upload already succeeded on an earlier click, so only the share is repeated,
            // with the classes checked now.
            if (successful)
            {
                shareClass();
                return;
            }

            // The recording is stopped before its file is moved; the file is looked up by the
            // recording's fileKey in the live_screen folder under the program's base directory.
            _ScreenRecording.recordStop();
            string newfileurl = System.AppDomain.CurrentDomain.BaseDirectory + @"\live_screen\" + _ScreenRecording.bbtRecord.fileKey + ".mp4";

            // The new name is the course's articleName plus a yyyyMMddHHmmss timestamp, e.g.
            // Lesson3_ followed by 14 digits and .mp4, so recordings of one course differ by the
            // second they were renamed in.
            string rename = System.AppDomain.CurrentDomain.BaseDirectory + @"\live_screen\" + LoginInfo.CourseInfo["articleName"].ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
            System.IO.File.Move(newfileurl, rename);
            // fileKey now names the moved file, so a retry after a failed upload, or the recording
            // window's save and upload, find it.
            _ScreenRecording.bbtRecord.fileKey = System.IO.Path.GetFileNameWithoutExtension(rename);
            uploadWorker.RunWorkerAsync(rename);
            // The worker already has the moved path as its argument; this modal box keeps the user
            // out of this window while the upload runs, and uploadWorker_RunWorkerCompleted hides
            // it.
            uploading.ShowDialog();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The class list is built synchronously on the UI thread, with one server request per
            // class, between showing and hiding the loading box.
            loading.Show();
            loadClassList_2();
            loading.Hide();
            // The handlers are wired once here, so the same worker serves every upload started
            // from btnOk_Click.
            uploadWorker = new BackgroundWorker();
            uploadWorker.WorkerReportsProgress = true;
            uploadWorker.WorkerSupportsCancellation = true;
            uploadWorker.DoWork += new DoWorkEventHandler(uploadWorker_DoWork);
            uploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadWorker_RunWorkerCompleted);
        }
         

        /// <summary>
        /// 查询班级下是否有学生  
        /// </summary>
        /// <returns></returns>
        public string IsHaveStudent(string classID)
        {
            // Posts the class id as parentCode with type=student and reads a JSON reply.
            ServerHelper serverhelper = new ServerHelper();

            StringBuilder sb = new StringBuilder();
            
            sb.Append("appId=YOUR_APP_ID");
            sb.Append("&parentCode="+ classID);
            sb.Append("&type=student");
            string url = ServerConfig.SERVER_SCHOOL_GRADE_CLASS;
            string result_data = serverhelper.PostData_test(url, sb.ToString());

            object deserial = JsonConvert.DeserializeObject(result_data);
            // A reply that is not JSON or has no status throws here; the exception reaches
            // loadClassList_2's catch, which shows it and closes the window.
            JObject json = JObject.Parse(result_data);
            string code = json["status"].ToString();
            string userName = "";
            // Only status "0" with an extraInfo array can yield a name, and the loop keeps the
            // userName of the last entry; an empty array, another status or a missing array all
            // return an empty string.
            if (("0").Equals(code.Trim()))
            {

                JArray list = (JArray)json["extraInfo"];
                if (list != null)
                {
                    foreach (JObject item in list)
                    {
                        userName = item["userName"].ToString();
               
                    }
                    return userName;
                }
                else
                {
                    return userName;
                }
            }
            else
            {
                return userName;
            }
        }

        private void checkAll_Click(object sender, RoutedEventArgs e)
        {
            bool isCheck;
            // An unchecked or indeterminate select-all box clears every class box.
            if (checkAll.IsChecked == true)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
            for (int i = 0; i < scrList.Children.Count; i++)
            {
                UIElement ue = scrList.Children[i];
                if (ue is CheckBox)
                {
                    CheckBox cb = (CheckBox)ue;
                    cb.IsChecked = isCheck;
                }

            }
        }

        private void loadClassList_2()
        {
            try
            {
                // With no classes at all, tbNoRes is shown and the class label hidden; btnOk_Click
                // checks tbNoRes to refuse sharing.
                if (LoginInfo.classList == null || LoginInfo.classList.Count <= 0)
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    labClass.Visibility = Visibility.Collapsed;
                    return;
                }
                List<CheckBox> liCheckBox = new List<CheckBox>();
                for (int i = 0; i < LoginInfo.classList.Count; i++)
                {
                    // Each entry is turned into a JObject through its string form; it must have
                    // ClassId, GradeName and ClassName.
                    JObject itemClass = JObject.Parse(LoginInfo.classList[i].ToString());
                    // A class whose student query returns an empty string gets no check box.
                    if (IsHaveStudent(itemClass["ClassId"].ToString()) == "")
                    {
                        continue;
                    }
                    CheckBox cbClass = new CheckBox();
                    /*判断班级名称是否为8个字符*/
                    cbClass.Content = itemClass["GradeName"].ToString() + itemClass["ClassName"].ToString();
                    int num = cbClass.Content.ToString().Length;
                    string space = "";
                    // Names shorter than 8 characters are padded with spaces to 8: a 5-character
                    // name gets 3 spaces, while names of 8 or more stay as they are.
                    if (num < 8)
                    {
                        for (int j = 0; j < 8 - num; j++)
                        {
                            space += " ";
                        }
                    }
                    cbClass.Content = cbClass.Content + space;
                    int wide = space.Length;
                    num = 0;

                    // The Tag carries the whole class JObject, which btnOk_Click collects and
                    // shareClass reads for ClassId, GradeId, GradeName, ClassName and
                    // ClassCircleId.
                    cbClass.Tag = itemClass;
                    cbClass.Height = 30;
                    cbClass.Margin = new Thickness(0, 0, 5, 0);

                    scrList.Children.Add(cbClass);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading ends the window after showing the exception's message.
                MessageBox.Show(ex.Message);
                this.Close();
            }

        }

        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and touches no controls; the argument is the renamed file's
            // path from btnOk_Click.
            string path = e.Argument.ToString();

            string upurl = ServerConfig.SERVER_diskUpload;
            try
            {
                HttpUploader up = new HttpUploader();
                FileInfo fi = new FileInfo(path);
                // A missing or empty file returns without setting e.Result, which
                // uploadWorker_RunWorkerCompleted reports as an upload failure.
                if (!fi.Exists)
                {//判断文件是否存在
                    return;
                }

                if (fi.Length == 0)
                {   //判断文件是否为空
                    return;
                }

                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                string fileContentType = "application/octet-stream";

                // The whole file is read into one in-memory buffer for the Filedata part.
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                fs.Close();
                HttpUploader uploader = new HttpUploader();

                ArrayList formData = new ArrayList();
                string ss = System.IO.Path.GetFileName(path);

                string versionId = LoginInfo.CourseInfo["versionId"].ToString();
                string gradeId = LoginInfo.CourseInfo["gradeId"].ToString();
                string coursesId = LoginInfo.CourseInfo["courseId"].ToString();
                string classid = LoginInfo.CourseInfo["classId"].ToString();
                string userAccount = LoginInfo.userInfo["userAccount"].ToString();

                // Course and user values from LoginInfo go in as plain form fields, together with
                // the app id and source type.
                formData.Add(uploader.CreateFieldData("versionId", versionId));
                formData.Add(uploader.CreateFieldData("gradeId", gradeId));
                formData.Add(uploader.CreateFieldData("coursesId", coursesId));
                formData.Add(uploader.CreateFieldData("classid", classid));
                formData.Add(uploader.CreateFieldData("courseListId", "video_directory"));
                formData.Add(uploader.CreateFieldData("userAccount", userAccount));
                formData.Add(uploader.CreateFieldData("AppId", BBTPublic.APPID));
                formData.Add(uploader.CreateFieldData("Source", BBTPublic.APPID_Type));

                // The file goes last, as the Filedata part with its file name and a generic binary
                // content type; JoinBytes combines all parts into one request body.
                formData.Add(uploader.CreateFieldData("Filedata", ss, fileContentType, bytes));
                byte[] formItem = uploader.JoinBytes(formData);

                byte[] reutrn_data;
                bool success = uploader.UploadData(upurl, formItem, out reutrn_data);
                string result = Encoding.UTF8.GetString(reutrn_data);
                // _resinfo is filled from the reply whether or not UploadData reported success;
                // shareClass later sends these values in its query.
                JObject json = JObject.Parse(result);
                if (json != null)
                {
                    _resinfo = new ResInfo();
                    _resinfo.fileKey = json.Value<string>("resourceId");
                    _resinfo.fileName = json.Value<string>("resName");
                    _resinfo.fileExt = json.Value<string>("extensionName");
                    _resinfo.fileSize = json.Value<string>("size");
                    _resinfo.fileUrl = json.Value<string>("downloadUrl");
                    _resinfo.IconUrl = json.Value<string>("iconUrl");
                }

                // Only UploadData's return value decides the result passed to the completion
                // handler.
                if (success)
                {
                    e.Result = true;
                }
                else
                {
                    e.Result = false;
                }
            }
            catch (Exception exp)
            {
                // Any exception, such as a reply that is not JSON, is logged through LogText with
                // the current date and reported as false.
                LogText logtext = new LogText(DateTime.Now.ToString("yyyy-MM-dd"));
                logtext.ErrWriter(exp, false);
                e.Result = false;
            }
        }

        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {//上传完成
            // Runs on the UI thread and hides the modal upload box before any message or share.
            uploading.Hide();
            if (e.Result == null)
            {
                Alert.Show("上传失败");
                return;
            }

            // This local only picks the branch; the successful field is left for shareClass to
            // set.
            bool successful = (bool)e.Result;
            if (successful)
            {
                shareClass();
            }
            else
            {
                Alert.Show("上传失败");
            }
        }

        private void shareClass()
        {
            // Cleared first so a retried share does not append to the lists from the previous
            // attempt.
            classIds = "";
            recommendGradeId = "";
            recommendGrade = "";
            recommendClassId = "";
            recommendClass = "";
            // Builds comma-separated lists with no comma after the last class: classes with
            // ClassId 11 and 12 give classId=11,12. A class without ClassId adds only its
            // ClassCircleId to classIds and nothing to the recommend lists, so those lists can
            // hold fewer entries than classIds.
            for (int i = 0; i < classlist.Count; i++)
            {
                if (i == classlist.Count - 1)
                {
                    if (classlist[i]["ClassId"] == null)
                    {
                        classIds += classlist[i]["ClassCircleId"].ToString();
                    }
                    else
                    {
                        classIds += classlist[i]["ClassId"].ToString();
                        recommendGradeId += classlist[i]["GradeId"].ToString();
                        recommendClass += classlist[i]["ClassName"].ToString();
                        recommendGrade += classlist[i]["GradeName"].ToString();
                        recommendClassId += classlist[i]["ClassCircleId"].ToString();
                    }
                }
                else
                {
                    if (classlist[i]["ClassId"] == null)
                    {
                        classIds += classlist[i]["ClassCircleId"].ToString() + ",";
                    }
                    else
                    {
                        classIds += classlist[i]["ClassId"].ToString() + ",";
                        recommendGradeId += classlist[i]["GradeId"].ToString() + ",";
                        recommendClass += classlist[i]["ClassName"].ToString() + ",";
                        recommendGrade += classlist[i]["GradeName"].ToString() + ",";
                        recommendClassId += classlist[i]["ClassCircleId"].ToString() + ",";
                    }
                }
            }
            ServerHelper serverhelper = new ServerHelper();
            StringBuilder sb = new StringBuilder();
            // Names are URL-encoded as UTF-8, while ids, codes, the comma lists and the
            // server-supplied URLs are appended as they are; the query starts with ? and is
            // appended to the share endpoint.
            sb.Append("?userAccount=" + LoginInfo.userInfo["userAccount"].ToString());
            sb.Append("&userId=" + LoginInfo.userInfo["userId"].ToString());
            sb.Append("&userName=" + HttpUtility.UrlEncode(LoginInfo.userInfo["userName"].ToString(), System.Text.Encoding.UTF8));
            sb.Append("&custId=" + LoginInfo.userInfo["custId"].ToString());
            sb.Append("&custName=" + HttpUtility.UrlEncode(LoginInfo.userInfo["custName"].ToString(), System.Text.Encoding.UTF8));
            sb.Append("&courseListId=" + LoginInfo.CourseInfo["articleId"].ToString());
            sb.Append("&courseListName=" + HttpUtility.UrlEncode(LoginInfo.CourseInfo["articleName"].ToString(), System.Text.Encoding.UTF8));
            sb.Append("&classId=" + classIds);
            sb.Append("&recommendGradeId=" + recommendGradeId);
            sb.Append("&recommendGrade=" + HttpUtility.UrlEncode(recommendGrade, System.Text.Encoding.UTF8));
            sb.Append("&recommendClassId=" + recommendClassId);
            sb.Append("&recommendClass=" + HttpUtility.UrlEncode(recommendClass, System.Text.Encoding.UTF8));
            sb.Append("&resourceId=" + _resinfo.fileKey);
            sb.Append("&resourceName=" + HttpUtility.UrlEncode(_resinfo.fileName, System.Text.Encoding.UTF8));
            sb.Append("&extensionName=" + _resinfo.fileExt);
            sb.Append("&resourceSize=" + _resinfo.fileSize);
            sb.Append("&url=" + _resinfo.fileUrl);
            sb.Append("&type=1");
            sb.Append("&pic_url=" + _resinfo.IconUrl);
            sb.Append("&provinceName=" + HttpUtility.UrlEncode(LoginInfo.userInfo["proviceName"].ToString().Trim(), System.Text.Encoding.UTF8));
            sb.Append("&provinceCode=" + LoginInfo.userInfo["proviceCode"].ToString().Trim());
            sb.Append("&cityCode=" + LoginInfo.userInfo["cityCode"].ToString().Trim());
            sb.Append("&cityName=" + HttpUtility.UrlEncode(LoginInfo.userInfo["cityName"].ToString().Trim(),System.Text.Encoding.UTF8));
            sb.Append("&countryName=" + HttpUtility.UrlEncode(LoginInfo.userInfo["countryName"].ToString().Trim(), System.Text.Encoding.UTF8));
            sb.Append("&countryCode=" + LoginInfo.userInfo["countryCode"].ToString().Trim());
            sb.Append("&isDownload=0");
            sb.Append("&isWeike=1");
            string result_data = serverhelper.Submit_Data_Get(ServerConfig.SERVER_SHARE_RES_LZWCLASS + sb.ToString());

            // A reply of "01" is handled as a network failure; setting successful lets the next OK
            // click retry only the share.
            if (result_data == "01")
            {
                Alert.Show("网络不畅，稍后重试");
                successful = true;
                return;
            }
            object deserial = JsonConvert.DeserializeObject(result_data);

            // A code of "200" closes the window with DialogResult true; any other code keeps it
            // open and marks the share for retry.
            JObject json = JObject.Parse(result_data);
            string code = json["code"].ToString();
            if (("200").Equals(code.Trim()))
            {
                Alert.Show("分享成功");
                DialogResult = true;
                Close();
                return;
            }
            else
            {
                Alert.Show("分享失败");
                successful = true;
            }

        }
    }
}
