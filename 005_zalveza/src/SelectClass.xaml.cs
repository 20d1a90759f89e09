using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Picks one of the teacher's classes for the tools of the teaching window (homework, online
    /// quiz). On OK it sets PersonalityClass.ClassID, ClassName and StudentList and closes with true.
    /// </summary>
    public partial class SelectClass : Window
    {
        /// <summary>title is the prompt above the class list.</summary>
        public SelectClass(string title)
        {
            InitializeComponent();
            txTitle.Text = title;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
