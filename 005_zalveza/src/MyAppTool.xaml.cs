using System.Windows;

namespace zalveza
{
    /// <summary>
    /// The tools of the window named by from ("备课"); DialogResult true with isOpenHDDT true means
    /// the answer-card quiz was chosen, otherwise screen recording.
    /// </summary>
    public partial class MyAppTool : Window
    {
        private string from;

        /// <summary>
        /// True when the quiz (互动答题) was chosen.
        /// </summary>
        public bool isOpenHDDT;

        public MyAppTool(string from)
        {
            InitializeComponent();
            this.from = from;
        }
    }
}
