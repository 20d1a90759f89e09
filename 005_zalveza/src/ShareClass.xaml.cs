using System.Windows;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Sends a guided-learning item (导学) to classes; DialogResult true when it was sent.
    /// </summary>
    public partial class ShareClass : Window
    {
        private ResourseInfo resInfo;

        public ShareClass(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
        }
    }
}
