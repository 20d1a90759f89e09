using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AnswerCard.DAL;
using bbtPublic;
using ClassroomQuiz;
using ClassroomQuiz.Command;
using ClassroomQuiz.kthd;
using zalveza.mycontrol;

namespace zalveza
{
    /// <summary>
    /// A vote of the class in ClassroomQuiz.Command.CommonClass.StudentList, its options edited as
    /// ClassroomQuiz.VoteOptionControl rows in pnlOptions. The options are the letters A to F; the
    /// students vote by pressing the letter on their answer cards.
    /// </summary>
    public partial class VotingWindow : Window
    {
        /// <summary>Session of the running vote, null when none runs.</summary>
        private string examId;

        public VotingWindow()
        {
            InitializeComponent();
            AddOption();
            AddOption();
        }

        private void AddOption()
        {
            VoteOptionControl row = new VoteOptionControl();
            row.DeleteClick += (s, e) =>
            {
                pnlOptions.Children.Remove((UIElement)s);
                ShowLetters(null);
            };
            pnlOptions.Children.Add(row);
            ShowLetters(null);
        }

        /// <summary>Labels the rows A, B, ...; with the cards of a vote, also the votes of the class for each.</summary>
        private void ShowLetters(List<CardInfo> cards)
        {
            for (int i = 0; i < pnlOptions.Children.Count; i++)
            {
                string letter = ((char)('A' + i)).ToString();
                ((VoteOptionControl)pnlOptions.Children[i]).txOptionName.Text = cards == null ? letter
                    : letter + "（" + cards.Count(c => c.q1 == letter && CommonClass.StudentList.Exists(s => s.cardId == c.cardId)) + "票）";
            }
        }

        private void btnAddOption_Click(object sender, RoutedEventArgs e)
        {
            if (pnlOptions.Children.Count >= 6)
                Alert.Show("最多6个选项", this);
            else
                AddOption();
        }

        /// <summary>Starts the vote on the answer-card receiver, or ends it and shows the votes.</summary>
        private void btnStartVote_Click(object sender, RoutedEventArgs e)
        {
            if (examId != null)
            {
                TeachTest.StopTest(bbtConfig.classId);
                ShowLetters(CardInfoDAL.getValueList(examId));
                examId = null;
                btnStartVote.Content = "开始投票";
                btnAddOption.IsEnabled = pnlOptions.IsEnabled = true;
                return;
            }
            if (txSubject.Text.Trim() == "" || pnlOptions.Children.Count < 2
                || pnlOptions.Children.Cast<VoteOptionControl>().Any(o => o.txOption.Text.Trim() == ""))
            {
                Alert.Show("请填写投票主题和至少两个选项", this);
                return;
            }
            KthdPublic.InitCardDevice();
            if (KthdPublic.deviceType == "none")
            {
                Alert.Show("未检测到答题设备", this);
                return;
            }
            CardInfoDAL.dbPath = AppDomain.CurrentDomain.BaseDirectory;
            CardInfoDAL.InitTable();
            CardInfoDAL.InitResultTable();
            examId = Guid.NewGuid().ToString("N");
            TeachTest.Qcount = 1;
            TeachTest.StartTest(examId, 1);
            ShowLetters(null);
            btnStartVote.Content = "结束投票";
            btnAddOption.IsEnabled = pnlOptions.IsEnabled = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            KthdPublic.ReleaseDevices();
        }
    }
}
