using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Guided-learning (导学) start page opened from BeikeMain's "新增导学" label; DialogResult true
    /// when a new item was saved (Learners).
    /// </summary>
    public partial class LearnersMain : Window
    {
        public LearnersMain()
        {
            InitializeComponent();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Learners learners = new Learners();
            learners.Owner = this;
            if (learners.ShowDialog() == true)
                DialogResult = true;
        }
    }
}
