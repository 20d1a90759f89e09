using System.Windows;
using System.Windows.Input;
using bbtPublic;

namespace zalveza
{
    /// <summary>
    /// The class of an online quiz: class size, online and offline students, answered and not
    /// answered. TeachMain fills the counts from the quiz WebSocket; a click on a count lists its
    /// students (StudentList).
    /// </summary>
    public partial class ClassInfo : Window
    {
        private string infoShow;

        /// <summary>"exam" while a quiz runs (the answered and not-answered counts show), "" otherwise.</summary>
        public string InfoShow
        {
            get { return infoShow; }
            set
            {
                infoShow = value;
                pnlExam.Visibility = value == "exam" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The counts start here, not on Loaded: the socket's first online list (code 2000) can
        /// arrive before the window has loaded.
        /// </summary>
        public ClassInfo(TeachMain teachMain)
        {
            InitializeComponent();
            string count = PersonalityClass.StudentList == null ? "0" : PersonalityClass.StudentList.Count.ToString();
            lblStudentCount.Text = count;
            lblOffLineCount.Text = count;
            lblNOExanCount.Text = count;
        }

        /// <summary>The count's Tag is the StudentList show type: "" class, 在线, 离线, yd answered, wd not answered.</summary>
        private void Count_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StudentList list = new StudentList((string)((FrameworkElement)sender).Tag);
            list.Owner = this;
            list.ShowDialog();
        }
    }
}
