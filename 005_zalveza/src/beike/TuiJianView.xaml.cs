using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.PublicClass;

namespace zalveza.beike
{
    /// <summary>
    /// 推荐资源: the recommended resources of the current chapter in BeikeMain (TJ_View), by type
    /// (cmbType: 教案, 课件, 素材, 习题) and source (ResFrom "1", "2", "3"); a resource is previewed or
    /// chosen into the current package. The sender of the three events is the ResourseInfo.
    /// </summary>
    public partial class TuiJianView : UserControl
    {
        public delegate void XuanYongClickEventHandler(object sender, EventArgs e);
        public event XuanYongClickEventHandler XuanYongClick;

        public delegate void PreviewClickEventHandler(object sender, EventArgs e);
        public event PreviewClickEventHandler PreviewClick;

        public delegate void DataChangedEventHandler(object sender, EventArgs e);
        public event DataChangedEventHandler DataChanged;

        // Per type (cmbType: 教案, 课件, 素材, 习题): the short resource type and the platform code.
        private static readonly string[] shortTypes = { "2", "1", "4", "3" };
        private static readonly string[] codes = { "T01,T001;", "T01,T002;", "T01,T004;", "T01,T003;" };

        // The twelve lists, type * 3 + source - 1; null until loaded.
        private readonly ObservableCollection<ResourseInfo>[] lists = new ObservableCollection<ResourseInfo>[12];
        private string courseId;

        public string ResFrom { get; set; } = "1";
        public string lessonFlag { get; set; }

        /// <summary>
        /// The chapter whose resources are shown; a new chapter empties the lists and loads again.
        /// </summary>
        public string O_courseId
        {
            get { return courseId; }
            set
            {
                if (courseId == value)
                    return;
                courseId = value;
                Array.Clear(lists, 0, lists.Length);
                loadList();
            }
        }

        public ObservableCollection<ResourseInfo> JiaoAn_List => lists[0];
        public ObservableCollection<ResourseInfo> JiaoAn_List_2 => lists[1];
        public ObservableCollection<ResourseInfo> JiaoAn_List_3 => lists[2];
        public ObservableCollection<ResourseInfo> KeJian_List => lists[3];
        public ObservableCollection<ResourseInfo> KeJian_List_2 => lists[4];
        public ObservableCollection<ResourseInfo> KeJian_List_3 => lists[5];
        public ObservableCollection<ResourseInfo> SuCai_List => lists[6];
        public ObservableCollection<ResourseInfo> SuCai_List_2 => lists[7];
        public ObservableCollection<ResourseInfo> SuCai_List_3 => lists[8];
        public ObservableCollection<ResourseInfo> XiTi_List => lists[9];
        public ObservableCollection<ResourseInfo> XiTi_List_2 => lists[10];
        public ObservableCollection<ResourseInfo> XiTi_List_3 => lists[11];

        private int Index => cmbType.SelectedIndex * 3 + int.Parse(ResFrom) - 1;

        public TuiJianView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The public resources (GetCloudRes) of the chapter courseListId, of the type index type
        /// (教案, 课件, 素材, 习题) and the source resFrom, named like resName.
        /// </summary>
        public static ObservableCollection<ResourseInfo> GetRes(string courseListId, int type, string resFrom, string resName)
        {
            ObservableCollection<ResourseInfo> list = new ObservableCollection<ResourseInfo>();
            Json json = new Json();
            json.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            Json paramJson = new Json();
            paramJson.Add("courseListId", courseListId);
            paramJson.Add("gradeId", LoginInfo.CourseInfo["gradeId"].ToString());
            paramJson.Add("courseId", LoginInfo.CourseInfo["courseId"].ToString());
            paramJson.Add("versionId", LoginInfo.CourseInfo["versionId"].ToString());
            paramJson.Add("resourceType", shortTypes[type]);
            paramJson.Add("resFrom", resFrom);
            paramJson.Add("resName", resName);
            paramJson.Add("limit", "1000");
            paramJson.Add("pageNum", "1");
            json.Add("Params", paramJson);
            json.Add("AppId", BBTPublic.APPID_2);
            json.Add("Source", BBTPublic.APPID_Type);
            string result = new ServerHelper().PostData(ServerConfig.ServerAddress + "/GetCloudRes", json);
            JObject jo = result == "01" ? null : JObject.Parse(result);
            if (jo == null || !"0".Equals(jo["Status"].ToString().Trim()))
                return list;
            foreach (JObject item in (JArray)jo["Result"])
            {
                ResourseInfo res = new ResourseInfo();
                res.resId = item["ResId"].ToString();
                res.resName = item["ResName"].ToString();
                res.toopTip = res.resName;
                res.resExt = item["ExtName"].ToString();
                res.resSize = item["ResSize"].ToString();
                res.resType = codes[type];
                res.resourceFrom = item["ResourceFrom"].ToString();
                res.FileUrl = item["DownloadUrl"].ToString();
                res.CreateTime = item["CreateTime"].ToString();
                res.IsChosenVisible = Visibility.Collapsed;
                res.IsNomalVisible = Visibility.Visible;
                list.Add(res);
            }
            return list;
        }

        /// <summary>
        /// Loads the list of the selected type and source from the server and shows it.
        /// </summary>
        public void loadList()
        {
            lists[Index] = GetRes(courseId, cmbType.SelectedIndex, ResFrom, "");
            Bind_TuiJian();
        }

        /// <summary>
        /// Shows the list of the selected type and source again.
        /// </summary>
        public void Bind_TuiJian()
        {
            listboxRes.ItemsSource = lists[Index];
        }

        /// <summary>
        /// Adds resInfo to the current package (AddPackRes_URL); false with msg on failure.
        /// </summary>
        public bool AddMyRes(ResourseInfo resInfo, ref string msg)
        {
            string form = "packageId=" + BBTPublic.PackID + "&jyyResId=" + resInfo.resId + "&resName=" + Uri.EscapeDataString(resInfo.resName)
                + "&resSize=" + resInfo.resSize + "&resType=" + shortTypes[Array.IndexOf(codes, resInfo.resType)] + "&downloadUrl=" + Uri.EscapeDataString(resInfo.FileUrl)
                + "&extName=" + resInfo.resExt + "&icoUrl=&userAccount=" + LoginInfo.UserId + "&resourceFrom=" + resInfo.resourceFrom;
            string result = new ServerHelper().PostData_test(ServerConfig.AddPackRes_URL, form);
            JObject jo = result == "01" ? null : JObject.Parse(result);
            if (jo == null || !"200".Equals(jo["code"].ToString().Trim()))
            {
                msg = jo == null ? "选用失败，请重试！" : jo["msg"].ToString();
                return false;
            }
            Set_XuanYong(resInfo);
            DataChanged?.Invoke(resInfo, EventArgs.Empty);
            msg = "选用成功";
            return true;
        }

        private static void Mark(ResourseInfo res, bool chosen)
        {
            res.IsChosenVisible = chosen ? Visibility.Visible : Visibility.Collapsed;
            res.IsNomalVisible = chosen ? Visibility.Collapsed : Visibility.Visible;
        }

        // The items of the loaded lists from..from+count-1.
        private IEnumerable<ResourseInfo> Items(int from, int count)
        {
            return lists.Skip(from).Take(count).Where(l => l != null).SelectMany(l => l).ToList();
        }

        /// <summary>
        /// Marks resInfo as chosen.
        /// </summary>
        public void Set_XuanYong(ResourseInfo resInfo)
        {
            Mark(resInfo, true);
        }

        /// <summary>
        /// Marks the recommended resource of the package resource resInfo (its jjyResId) as chosen;
        /// with resInfo null, clears the marks of the list listId ("1", "2", "4").
        /// </summary>
        public void Set_XuanYong_2(ResourseInfo resInfo, string listId)
        {
            if (resInfo == null)
            {
                foreach (ResourseInfo res in Items(Array.IndexOf(shortTypes, listId) * 3, 3))
                    Mark(res, false);
                return;
            }
            foreach (ResourseInfo res in Items(0, 12).Where(r => r.resId == resInfo.jjyResId))
                Mark(res, true);
        }

        /// <summary>
        /// Clears the chosen mark of the resource resId ("", "" clears every mark).
        /// </summary>
        public void Cance_XuanYong(string resId, string resType)
        {
            foreach (ResourseInfo res in Items(0, 12).Where(r => resId == "" || r.resId == resId))
                Mark(res, false);
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also raised while the XAML loads, before any chapter is known.
            if (courseId == null)
                return;
            ResFrom = (cmbFrom.SelectedIndex + 1).ToString();
            if (lists[Index] == null)
                loadList();
            else
                Bind_TuiJian();
        }

        private void XuanYong_Click(object sender, RoutedEventArgs e)
        {
            XuanYongClick?.Invoke(((FrameworkElement)sender).DataContext, e);
        }

        private void Preview_Click(object sender, RoutedEventArgs e)
        {
            PreviewClick?.Invoke(((FrameworkElement)sender).DataContext, e);
        }

        private void listboxRes_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listboxRes.SelectedItem != null)
                PreviewClick?.Invoke(listboxRes.SelectedItem, e);
        }
    }
}
