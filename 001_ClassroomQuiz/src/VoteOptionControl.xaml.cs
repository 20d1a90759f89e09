/*
 * A WPF control for one vote option that raises its DeleteClick event when its delete button is
 * clicked. It passes itself as sender, so the subscriber knows which option to remove.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClassroomQuiz
{
    /// <summary>
    /// VoteOptionControl.xaml 的交互逻辑
    /// </summary>
    public partial class VoteOptionControl : UserControl
    {
        //委托声明
        public delegate void DeleteClickEventHandler(object sender, RoutedEventArgs e);
        //事件声明
        public event DeleteClickEventHandler DeleteClick;

        public VoteOptionControl()
        {
            InitializeComponent();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click is ignored, because invoking a null event would throw.
            if (DeleteClick != null)
            {
                //触发事件，引发（当前窗品）调用者处理该事件
                this.DeleteClick(this, e);
            }
        }
    }
}
