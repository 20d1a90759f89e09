/*
 * User control that shows a type name, an add caption and a tip text, and re-raises its button
 * click as AddResClick with itself as sender.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalveza.beike
{
    /// <summary>
    /// res_tips.xaml 的交互逻辑
    /// </summary>
    public partial class res_tips : UserControl
    {
        public res_tips()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Write-only: the value goes straight into the XAML text element and is not kept for
        /// reading back.
        /// </summary>
        public string ResTypeName
        {
            set { res_type_name.Text = value; }
        }

        public string AddTxtName
        {
            set { txt_add_res.Text = value; }
        }

        public string TipsInfo
        {
            set { tips_info.Text = value; }
        }

        private void MyButton_Click(object sender, RoutedEventArgs e)
        {
            // The click is passed on only when a handler is subscribed; otherwise it is dropped.
            if (AddResClick != null)
                AddResClick(this, e);
        }
        public delegate void AddResClickEventHandler(object sender, RoutedEventArgs e);
        public event AddResClickEventHandler AddResClick;

    }
}
