using System;
using System.Windows;

namespace kecsz
{
    /// <summary>
    /// Chooses the textbook (grade, course, version, volume) into LoginInfo.CourseInfo;
    /// DialogResult true when the course was changed.
    /// </summary>
    public partial class CurriculumChange : Window
    {
        public CurriculumChange()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
