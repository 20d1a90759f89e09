using System.Collections.ObjectModel;
using System.Windows;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Preview of a recommended resource in BeikeMain (the BeikeMain-side sibling of
    /// ResPreviewWindow): res is shown first, resList is paged through, and a chosen resource goes
    /// into beikeMain's package.
    /// </summary>
    public partial class ResViewWindow : Window
    {
        private ResourseInfo resInfo;
        private ObservableCollection<ResourseInfo> resList;
        private BeikeMain beikeMain;
        private string resListType;

        public ResViewWindow(ResourseInfo res, ObservableCollection<ResourseInfo> resList, BeikeMain beikeMain, string resListType)
        {
            InitializeComponent();
            this.resInfo = res;
            this.resList = resList;
            this.beikeMain = beikeMain;
            this.resListType = resListType;
        }
    }
}
