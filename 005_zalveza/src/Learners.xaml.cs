using System;
using System.Windows;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// Guided-learning (导学) editor: empty for a new item, or the item resInfo; DialogResult true
    /// when it was saved.
    /// </summary>
    public partial class Learners : Window
    {
        private ResourseInfo resInfo;

        public Learners()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }

        public Learners(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
        }
    }
}
