using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Shares the lesson package packId (BeikeMain's SharePackageRes).
    /// </summary>
    public partial class ShareResInfo : Window
    {
        private string packId;

        public ShareResInfo(string packId)
        {
            InitializeComponent();
            this.packId = packId;
        }
    }
}
