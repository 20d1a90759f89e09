using System.Windows;

namespace zalveza
{
    /// <summary>
    /// All recommended resources of the chapter parentId from the source resFrom ("更多"), from which
    /// resources are chosen into beikeMain's package.
    /// </summary>
    public partial class ResourceWindow : Window
    {
        private BeikeMain beikeMain;
        private string parentId;
        private string resFrom;

        public ResourceWindow(BeikeMain beikeMain, string parentId, string resFrom)
        {
            InitializeComponent();
            this.beikeMain = beikeMain;
            this.parentId = parentId;
            this.resFrom = resFrom;
        }
    }
}
