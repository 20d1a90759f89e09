using System;
using System.Windows;
using zalveza.PublicClass;

namespace zalveza.beike
{
    /// <summary>
    /// Homework (作业) editor of the current package: empty for a new homework, or the homework
    /// resInfo; DialogResult true when it was saved.
    /// </summary>
    public partial class Homework : Window
    {
        private ResourseInfo resInfo;

        public Homework()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }

        public Homework(ResourseInfo resInfo)
        {
            InitializeComponent();
            this.resInfo = resInfo;
        }
    }
}
