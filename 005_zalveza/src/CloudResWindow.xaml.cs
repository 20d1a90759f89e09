/*
 * Fetches one page of cloud resources from the server, shows them in the list, and opens the
 * chosen one. LoadRes runs on load, on a type change and on search. It posts the textbook, the
 * type and the search text, then refills cloudList from the Result array. Preview and open both
 * end in OpenRes. OpenRes puts a local path or stream address on the resource, adds it to resList
 * and sets DialogResult true, which closes the window for the caller to read resList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// 云资源: cloud resources to preview (ResPreviewWindow), add to the favourites or open in
    /// TeachMain (resList, DialogResult true).
    /// </summary>
    public partial class CloudResWindow : Window
    {
        /// <summary>
        /// The resources to open.
        /// </summary>
        public List<ResourseInfo> resList = new List<ResourseInfo>();

        /// <summary>
        /// Number of resources added to the favourites, shown in txt_FavoritesCount.
        /// </summary>
        public int Favorites { get; set; }

        /// <summary>
        /// Bound once to lbRes in the constructor. LoadRes only clears and refills it, so the list
        /// follows without rebinding. ResPreviewWindow also gets this collection, so it can step
        /// through the same items.
        /// </summary>
        private ObservableCollection<ResourseInfo> cloudList = new ObservableCollection<ResourseInfo>();

        /// <summary>
        /// Cloud type codes (as ResPreviewWindow and BeikeMain use them) by the server's type
        /// number: 1 课件, 2 教案, 3 习题, 4 素材.
        /// </summary>
        private static readonly string[] TypeCodes = { "", "T01,T002;", "T01,T001;", "T01,T003;", "T01,T004;" };

        public CloudResWindow()
        {
            InitializeComponent();
            lbRes.ItemsSource = cloudList;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRes();
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML sets the initial selection, before the
            // window is loaded. Window_Loaded does the first load, so this handler waits until
            // then.
            if (IsLoaded)
                LoadRes();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadRes();
        }

        /// <summary>
        /// The public resources of the current textbook (all textbooks before login) of the chosen
        /// type whose name holds the search text.
        /// </summary>
        private void LoadRes()
        {
            // The list is cleared before the request, so a failed request leaves it empty and
            // tbNoRes shown.
            cloudList.Clear();
            Json paramJson = new Json();
            // Without a course the three textbook keys are left out, so the request is not
            // narrowed by grade, course or version.
            if (LoginInfo.CourseInfo != null)
            {
                paramJson.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
                paramJson.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
                paramJson.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            }
            // The Tag of the selected ComboBoxItem is the type sent, so cmbType needs a
            // ComboBoxItem with a Tag selected.
            paramJson.Add("resourceType", (cmbType.SelectedItem as ComboBoxItem).Tag.ToString());
            paramJson.Add("resName", txtSearch.Text.Trim());
            // Only page 1 with up to 1000 items is asked for; there is no further paging.
            paramJson.Add("limit", "1000");
            paramJson.Add("pageNum", 1);
            Json json = new Json();
            // The envelope wraps Params with a time-based StreamingNo, a TimeStamp, and AppId and
            // Source from BBTPublic.
            json.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            json.Add("Params", paramJson);
            json.Add("AppId", BBTPublic.APPID_2);
            json.Add("Source", BBTPublic.APPID_Type);

            string result = new ServerHelper().PostData(ServerConfig.ServerAddress + "/GetCloudRes", json);
            // A PostData result of "01" is not parsed and counts as a failure, the same as a
            // Status other than "0".
            JObject jo = result == "01" ? null : JObject.Parse(result);
            if (jo == null || jo["Status"].ToString() != "0")
            {
                Alert.Show("云资源加载失败！", this);
            }
            else
            {
                foreach (JObject item in (JArray)jo["Result"])
                {
                    int type;
                    // TryParse leaves type at 0 when ResourceType is not a number. That, and any
                    // value outside 1..4, keeps the server's raw text in resType. For example "2"
                    // becomes TypeCodes[2], while "7" stays "7".
                    int.TryParse(item["ResourceType"].ToString(), out type);
                    string ext = item["ExtName"].ToString();
                    // ResId fills both resId and jjyResId, and the list icon is chosen from the
                    // extension.
                    cloudList.Add(new ResourseInfo
                    {
                        resId = item["ResId"].ToString(),
                        jjyResId = item["ResId"].ToString(),
                        resName = item["ResName"].ToString(),
                        resExt = ext,
                        resSize = item["ResSize"].ToString(),
                        resType = type > 0 && type < TypeCodes.Length ? TypeCodes[type] : item["ResourceType"].ToString(),
                        resourceFrom = item["ResourceFrom"].ToString(),
                        FileUrl = item["DownloadUrl"].ToString(),
                        CreateTime = item["CreateTime"].ToString(),
                        likeCount = item["PraiseCount"].ToString(),
                        ImageUrl = ResourseHelper.loadImage(ext)
                    });
                }
            }
            // This also runs after a failed load, so the empty-list text shows alongside the
            // alert.
            tbNoRes.Visibility = cloudList.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void lbRes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click acts exactly like the preview button on the selected item.
            btnPreview_Click(sender, e);
        }

        /// <summary>
        /// Previews the chosen resource; the preview's 打开 opens the resource it shows last. From a
        /// TeachMain opened by BeikeMain the preview can also choose it into BeikeMain's package.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            ResourseInfo res = lbRes.SelectedItem as ResourseInfo;
            if (res == null)
            {
                Alert.Show("请先选择资源！", this);
                return;
            }
            ResPreviewWindow preview = new ResPreviewWindow(this, res, cloudList);
            preview.Owner = this;
            // A BeikeMain is passed on only when this window's owner carries one in its Tag. With
            // no owner, or any other Tag, it gets null.
            preview.beikeMain = Owner == null ? null : Owner.Tag as BeikeMain;
            if (preview.ShowDialog() == true)
            {
                // The preview reports in resInfo the item it showed last, which may differ from
                // the one selected here.
                OpenRes(preview.resInfo);
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            ResourseInfo res = lbRes.SelectedItem as ResourseInfo;
            if (res == null)
            {
                Alert.Show("请先选择资源！", this);
                return;
            }
            OpenRes(res);
        }

        /// <summary>
        /// Audio and video play from their address; other files are downloaded to
        /// temp\&lt;resId&gt;.&lt;ext&gt; (PPT also to a .pps copy) and opened from there.
        /// </summary>
        private void OpenRes(ResourseInfo res)
        {
            // The extension is lowercased, so "MP4" matches and the cached file name uses the
            // lowercase form.
            string ext = res.resExt.ToLower();
            if (ext == "mp4" || ext == "mp3" || ext == "wma")
            {
                // Audio and video are not downloaded; LocalPath is the stream address itself.
                res.LocalPath = res.FileUrl;
            }
            else
            {
                string temp = AppDomain.CurrentDomain.BaseDirectory + "temp\\";
                // Files are cached by resId, so opening the same resource again reuses the file
                // without downloading. For example resId "a1" with "pptx" gives temp\a1.pptx and
                // bakLocalPath temp\a1.pps.
                res.LocalPath = temp + res.resId + "." + ext;
                res.bakLocalPath = ext == "ppt" || ext == "pptx" || ext == "dps" ? temp + res.resId + ".pps" : "";
                // When the file exists nothing is fetched, and the .pps copy is not remade.
                if (!File.Exists(res.LocalPath))
                {
                    try
                    {
                        Directory.CreateDirectory(temp);
                        using (WebClient client = new WebClient())
                        {
                            // The parameters are appended with "&", so FileUrl must already carry
                            // a query string; the user's id is added to it.
                            client.DownloadFile(res.FileUrl + "&op=download&useraAccount=" + LoginInfo.UserId, res.LocalPath);
                        }
                        if (res.bakLocalPath != "")
                        {
                            // The copy overwrites an older .pps of the same resource.
                            File.Copy(res.LocalPath, res.bakLocalPath, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the resource is not added and the window stays open.
                        Alert.Show("资源下载失败！" + ex.Message, this);
                        return;
                    }
                }
            }
            // resList only grows while the window is open, so the caller reads it after
            // DialogResult true closes the window.
            resList.Add(res);
            DialogResult = true;
        }
    }
}
