/*
 * Shows students of the shown quiz in a grid, and which students depends on the constructor used.
 * The first constructor picks a list of ShowExamModel by showType. The second picks students by a
 * stored card answer to one question. Window_Loaded chooses the list and fills the grid once, when
 * the window opens.
 */
using System.Collections.Generic;
using System.Windows;
using AnswerCard.DAL;
using ClassroomQuiz.Command;

namespace ClassroomQuiz
{
    /// <summary>
    /// Lists students of ShowExamModel: all of them (""), those who answered ("yd") or did not
    /// ("wd"); or those whose answer to question qNo of exam examId is answerValue.
    /// </summary>
    public partial class FormStudentList : Window
    {
        private string showType = "";
        private int qNo;
        private string answerValue;
        private string examId;

        public FormStudentList(string showType)
        {
            InitializeComponent();
            this.showType = showType;
        }

        public FormStudentList(int qNo, string answerValue, string examId)
        {
            InitializeComponent();
            this.qNo = qNo;
            this.answerValue = answerValue;
            this.examId = examId;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<StudentModel> list;
            // Only the second constructor sets examId, so a non-null examId selects the
            // per-question view before showType is looked at.
            if (examId != null)
            {
                txTitle.Text = "第" + qNo + "题 答案为" + answerValue + "的学生";
                List<CardInfo> cards = CardInfoDAL.getValueList(examId);
                // A student is listed when a card of finished session examId carries their cardId
                // and has answerValue for question qNo; qNo counts from 1, so qNo 3 reads q3.
                list = ShowExamModel.StudentList.FindAll(s => cards.Exists(c => c.cardId == s.cardId
                    && new[] { c.q1, c.q2, c.q3, c.q4, c.q5, c.q6, c.q7, c.q8, c.q9, c.q10 }[qNo - 1] == answerValue));
            }
            else if (showType == "yd")
            {
                txTitle.Text = "已答学生";
                list = ShowExamModel.QuizStudent;
            }
            else if (showType == "wd")
            {
                txTitle.Text = "未答学生";
                list = ShowExamModel.NoStudentList;
            }
            else
            {
                txTitle.Text = "全部学生";
                list = ShowExamModel.StudentList;
            }
            dataGrid1.ItemsSource = list;
            // With no students, the grid is hidden and the no-result text is shown instead.
            if (list.Count == 0)
            {
                tbNoRes.Visibility = Visibility.Visible;
                dataGrid1.Visibility = Visibility.Hidden;
            }
        }
    }
}
