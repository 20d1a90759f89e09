using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// A vote of the class in ClassroomQuiz.Command.CommonClass.StudentList, its options edited as
    /// ClassroomQuiz.VoteOptionControl rows in pnlOptions.
    /// </summary>
    public partial class VotingWindow : Window
    {
        public VotingWindow()
        {
            InitializeComponent();
        }

        private void btnAddOption_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void btnStartVote_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
