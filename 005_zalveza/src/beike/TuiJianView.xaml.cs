using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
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

        public string ResFrom { get; set; }
        public string lessonFlag { get; set; }
        public string O_courseId { get; set; }

        public ObservableCollection<ResourseInfo> JiaoAn_List { get; set; }
        public ObservableCollection<ResourseInfo> JiaoAn_List_2 { get; set; }
        public ObservableCollection<ResourseInfo> JiaoAn_List_3 { get; set; }
        public ObservableCollection<ResourseInfo> KeJian_List { get; set; }
        public ObservableCollection<ResourseInfo> KeJian_List_2 { get; set; }
        public ObservableCollection<ResourseInfo> KeJian_List_3 { get; set; }
        public ObservableCollection<ResourseInfo> SuCai_List { get; set; }
        public ObservableCollection<ResourseInfo> SuCai_List_2 { get; set; }
        public ObservableCollection<ResourseInfo> SuCai_List_3 { get; set; }
        public ObservableCollection<ResourseInfo> XiTi_List { get; set; }
        public ObservableCollection<ResourseInfo> XiTi_List_2 { get; set; }
        public ObservableCollection<ResourseInfo> XiTi_List_3 { get; set; }

        public TuiJianView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the list of the selected type and source from the server and shows it.
        /// </summary>
        public void loadList()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the list of the selected type and source again.
        /// </summary>
        public void Bind_TuiJian()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds resInfo to the current package; false with msg on failure.
        /// </summary>
        public bool AddMyRes(ResourseInfo resInfo, ref string msg)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Marks resInfo as chosen.
        /// </summary>
        public void Set_XuanYong(ResourseInfo resInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Marks resInfo as chosen; with resInfo null, clears the marks of the list listId ("1", "2", "4").
        /// </summary>
        public void Set_XuanYong_2(ResourseInfo resInfo, string listId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Clears the chosen mark of the resource resId of type resType ("", "" clears every mark).
        /// </summary>
        public void Cance_XuanYong(string resId, string resType)
        {
            throw new NotImplementedException();
        }
    }
}
