using System;
using System.Collections.Generic;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Chooses the classroom interaction: the answer-card quiz (resList[0].resType "001xt") or a
    /// classroom exercise (resType "21", resId = the exercise). Closes with true once chosen.
    /// </summary>
    public partial class ChoosingAnswerMode : Window
    {
        /// <summary>The chosen item, at index 0.</summary>
        public List<PublicClass.ResourseInfo> resList = new List<PublicClass.ResourseInfo>();

        public ChoosingAnswerMode()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void btnQuiz_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
