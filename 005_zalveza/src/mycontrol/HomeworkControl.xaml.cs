using System.Collections.ObjectModel;
using System.IO;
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

        /// <summary>
        /// The question: resId its WORKDETAIL_ID ("" while new), resName its type, toopTip its content.
        /// </summary>
        public ResourseInfo resInfo;

        /// <summary>
        /// The attachments (resType 12, kept with packageId = WORKDETAIL_ID); new ones have a
        /// LocalPath and no resId until the homework is saved.
        /// </summary>
        public ObservableCollection<ResourseInfo> Files;

        /// <summary>
        /// true lets the attachments be opened (OpenClick).
        /// </summary>
        public bool CanOpen { get; set; }

        /// <summary>
        /// The answer type chosen (纸质, 音频, 图片, 视频).
        /// </summary>
        public string WorkType
        {
            get
            {
                foreach (RadioButton rb in new[] { rbPaper, rbAudio, rbPicture, rbVideo })
                    if (rb.IsChecked == true)
                        return rb.Content.ToString();
                return "";
            }
        }

        public HomeworkControl(string no, ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            txNo.Text = "第" + no + "题";
            tbContent.Text = resInfo.toopTip;
            foreach (RadioButton rb in new[] { rbAudio, rbPicture, rbVideo })
                if (rb.Content.ToString() == resInfo.resName)
                    rb.IsChecked = true;
            Files = string.IsNullOrEmpty(resInfo.resId) ? new ObservableCollection<ResourseInfo>() : new ObservableCollection<ResourseInfo>(ResourseHelper.loadResourse_2(resInfo.resId, "12"));
            lvFileList.ItemsSource = Files;
        }

        private void txAddAtt_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            if (open.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ResourseInfo file = new ResourseInfo();
                file.resName = Path.GetFileNameWithoutExtension(open.FileName);
                file.resExt = Path.GetExtension(open.FileName).TrimStart('.');
                file.LocalPath = open.FileName;
                Files.Add(file);
            }
        }

        private void File_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CanOpen)
                OpenClick?.Invoke(sender, e);
        }
    }
}
