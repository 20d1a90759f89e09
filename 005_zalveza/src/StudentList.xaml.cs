/*
 * Shows a list of students in the class named by PersonalityClass.ClassName, chosen by the string
 * passed to the constructor. "" lists all students, "yd" those who answered the quiz and "wd"
 * those who did not. "在线" and "离线" list the students whose LineStart equals that text.
 * Window_Loaded makes the choice once: it sets the title, binds dataGrid1, and swaps the grid for
 * the tbNoRes message when the list is empty. Any other value shows only the message.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using bbtPublic;
using Microsoft.Win32;
using System.ServiceModel;
using zalveza.mycontrol;
using zalveza.PublicClass;
using ClassroomQuiz.Command;

namespace zalveza
{
    /// <summary>
    /// StudentList.xaml 的交互逻辑
    /// </summary>
    public partial class StudentList : Window
    {
        /// <summary>
        /// Picks which list Window_Loaded shows; only the constructor sets it.
        /// </summary>
        private string showType = "";
        private Visibility O_Visibility = Visibility.Visible;

        /// <summary>
        /// ctor
        /// </summary>
        public StudentList(string _showType)
        {
            InitializeComponent();
            showType = _showType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (showType == "")
            {
                lblTitle.Content = PersonalityClass.ClassName + "— 学生列表";

                // An empty list hides the grid and shows tbNoRes instead, and every branch below
                // follows the same rule.
                if (PersonalityClass.StudentList.Count > 0)
                {
                    dataGrid1.ItemsSource = PersonalityClass.StudentList;
                    tbNoRes.Visibility = Visibility.Hidden;
                    dataGrid1.Visibility = Visibility.Visible;
                }
                else
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    dataGrid1.Visibility = Visibility.Hidden;
                }
            }
            else if (showType == "yd")
            {
                lblTitle.Content = PersonalityClass.ClassName + "— 已答题学生列表";

                if (PersonalityClass.QuizStudent.Count > 0)
                {
                    // The quiz list is bound as it is, without being checked against the class
                    // list.
                    dataGrid1.ItemsSource = PersonalityClass.QuizStudent;
                    tbNoRes.Visibility = Visibility.Hidden;
                    dataGrid1.Visibility = Visibility.Visible;
                }
                else
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    dataGrid1.Visibility = Visibility.Hidden;
                }
            }
            else if (showType == "wd")
            {
                lblTitle.Content = PersonalityClass.ClassName + "— 未答题学生列表";

                // Unanswered students are class members whose userAccount appears nowhere in
                // QuizStudent, so every class member is compared with every quiz entry. For
                // example, a class of A, B and C with only B in QuizStudent gives A and C.
                List<StudentModel> list = new List<StudentModel>();

                foreach (StudentModel model in PersonalityClass.StudentList)
                {
                    bool isYd = false;
                    foreach (StudentModel model2 in PersonalityClass.QuizStudent)
                    {
                        if (model.userAccount == model2.userAccount)
                        {
                            isYd = true;
                            break;
                        }
                    }

                    if (!isYd)
                    {
                        list.Add(model);
                    }
                }

                if (list.Count > 0)
                {
                    dataGrid1.ItemsSource = list;
                    tbNoRes.Visibility = Visibility.Hidden;
                    dataGrid1.Visibility = Visibility.Visible;
                }
                else
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    dataGrid1.Visibility = Visibility.Hidden;
                }
            }
            else if (showType == "在线")
            {
                lblTitle.Content = PersonalityClass.ClassName + "— 在线学生列表";

                // LineStart must equal the text exactly; a student with any other value appears in
                // neither the online nor the offline list.
                List<StudentModel> list = PersonalityClass.StudentList.FindAll(model2 => { return model2.LineStart == "在线"; });

                if (list != null && list.Count > 0)
                {
                    dataGrid1.ItemsSource = list;
                    tbNoRes.Visibility = Visibility.Hidden;
                    dataGrid1.Visibility = Visibility.Visible;
                }
                else
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    dataGrid1.Visibility = Visibility.Hidden;
                }
            }
            else if (showType == "离线")
            {
                lblTitle.Content = PersonalityClass.ClassName + "— 离线学生列表";

                List<StudentModel> list = PersonalityClass.StudentList.FindAll(model2 => { return model2.LineStart == "离线"; });

                if (list != null && list.Count > 0)
                {
                    dataGrid1.ItemsSource = list;
                    tbNoRes.Visibility = Visibility.Hidden;
                    dataGrid1.Visibility = Visibility.Visible;
                }
                else
                {
                    tbNoRes.Visibility = Visibility.Visible;
                    dataGrid1.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // An unknown showType leaves the title unchanged and shows only the empty message.
                tbNoRes.Visibility = Visibility.Visible;
                dataGrid1.Visibility = Visibility.Hidden;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the left button on it.
            this.DragMove();
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The cancel button and the close image both just close the window, and nothing is
            // passed back to the caller.
            this.Close();
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void ImClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
