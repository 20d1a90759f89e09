using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Guided-learning (导学) start page opened from BeikeMain's "新增导学" label.
    /// </summary>
    public partial class LearnersMain : Window
    {
        public LearnersMain()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
