using System.Windows.Controls;
using System.Windows.Input;
using zalveza.PublicClass;

namespace zalveza.mycontrol
{
    /// <summary>
    /// Card of one question (number no) of a homework: type, content and attachments.
    /// </summary>
    public partial class HomeworkControl : UserControl
    {
        /// <summary>
        /// sender is the TextBlock of the attachment, its Tag the attachment's ResourseInfo.
        /// </summary>
        public delegate void OpenClickEventHandler(object sender, MouseButtonEventArgs e);
        public event OpenClickEventHandler OpenClick;

        private string no;
        private ResourseInfo resInfo;

        /// <summary>
        /// true lets the attachments be opened (OpenClick).
        /// </summary>
        public bool CanOpen { get; set; }

        public HomeworkControl(string no, ResourseInfo resInfo)
        {
            InitializeComponent();
            this.no = no;
            this.resInfo = resInfo;
        }
    }
}
