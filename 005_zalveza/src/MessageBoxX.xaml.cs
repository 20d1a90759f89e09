/*
 * Shows a modal message box with a title, a message and OK/Cancel buttons, and dims the owner
 * window while it is open. Each static Show overload builds a new instance, fills in the text and,
 * where it has an owner, may dim that owner. It then returns the result of ShowDialog, which is
 * true after OK and false after Cancel. Dimming works in one of two ways: it shows BeikeMain's own
 * gridMask, or it wraps the owner's content in a grid with a half-transparent overlay on top. The
 * wrapped flag records which way was used, so the button handlers undo the right one before
 * closing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace zalveza
{
    /// <summary>
    /// 消息框
    /// </summary>
    public partial class MessageBoxX:Window
    {
        /// <summary>True when Show wrapped the owner's content in the dimming grid; closing unwraps it then only.</summary>
        private bool wrapped = false;

        public MessageBoxX()
        {
            InitializeComponent();
            WindowdrawHelper wd = new WindowdrawHelper(this);
            wd.RepairBehavior();
            // Pressing the left mouse button anywhere on the window that doesn't handle the event
            // itself starts a drag, because DragMove runs while that button is still down.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MessageWindow_MouseLeftButtonDown);
        }

        void MessageWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            // Reads and writes the title label, not the window caption; the getter returns
            // whatever the label holds as text.
            get { return this.lblTitle.Content.ToString(); }
            set { this.lblTitle.Content = value; }
        }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message
        {
            get { return this.txtMsg.Text.ToString(); }
            set { this.txtMsg.Text = value; }
        }

        public string OK_Text
        {
            // Set-only: replaces the OK button's caption, and only the four-text Show overload
            // uses it.
            set { btnOk.Content = value; }
        }

        public string Cancel_Text
        {
            set { btnCancel.Content = value; }           
        }

        public static bool? Show(string title, string msg, Window Owner)
        {
            MessageBoxX _message = new MessageBoxX();
            _message.Title = title;
            _message.Message = msg;
            // The check needs an exact type match, so a subclass of BeikeMain takes the wrapping
            // branch instead. For BeikeMain the existing gridMask is shown and wrapped stays
            // false, which tells the close handlers to hide that mask again.
            if (Owner.GetType() == typeof(BeikeMain))
            {
                BeikeMain bm = Owner as BeikeMain;
                bm.gridMask.Visibility = Visibility.Visible;
            }
            else
            {
                Grid g1 = new Grid();
                // An alpha of 128 out of 255 gives black at about half opacity, laid over the
                // owner's content.
                g1.Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                UIElement u = Owner.Content as UIElement;
                // The content is detached first because a WPF element can have only one logical
                // parent, and adding it to g2 while the window still holds it would throw. g2
                // keeps the content at index 0 and the overlay at index 1, which is the layout the
                // close handlers expect.
                Owner.Content = null;
                Grid g2 = new Grid();
                g2.Children.Add(u);
                g2.Children.Add(g1);
                Owner.Content = g2;
                _message.wrapped = true;
            }
            // Setting Owner keeps the box above its owner; ShowDialog blocks until a button sets
            // DialogResult and closes the box.
            _message.Owner = Owner;
            return _message.ShowDialog();
        }

        public static bool? Show(string title, string msg, Window Owner, int flag)
        {
            MessageBoxX _message = new MessageBoxX();
            _message.Title = title;
            _message.Message = msg;
            // Any non-zero flag dims by wrapping, whatever the owner type. A flag of 0 only sets
            // the owner, so a BeikeMain owner still gets its gridMask hidden on close.
            if (flag != 0)
            {
                Grid g1 = new Grid();
                g1.Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                UIElement u = Owner.Content as UIElement;
                Owner.Content = null;
                Grid g2 = new Grid();
                g2.Children.Add(u);
                g2.Children.Add(g1);
                Owner.Content = g2;
                _message.wrapped = true;
            }
            _message.Owner = Owner;
            return _message.ShowDialog();
        }

        public static bool? Show(string title, string msg)
        {
            MessageBoxX _message = new MessageBoxX();
            // This overload has no owner, so the box is centred on the screen and nothing is
            // dimmed or restored.
            _message.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _message.Title = title;
            _message.Message = msg;
            return _message.ShowDialog();
        }

        public static bool? Show(string title, string msg, string btnOK_Text, string brnCancel_Text, Window Owner = null)
        {
            MessageBoxX _message = new MessageBoxX();
            _message.Title = title;
            _message.Message = msg;
            _message.OK_Text = btnOK_Text;
            _message.Cancel_Text = brnCancel_Text;
            // With an owner the box always dims by wrapping, even for BeikeMain. With no owner it
            // is centred on the screen and not owned, so the click handlers skip restoring
            // anything.
            if (Owner != null)
            {
                Grid g1 = new Grid();
                g1.Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
                
                UIElement u = Owner.Content as UIElement;
                Owner.Content = null;
                Grid g2 = new Grid();
                g2.Children.Add(u);
                g2.Children.Add(g1);
                Owner.Content = g2;
                _message.wrapped = true;
                _message.Owner = Owner;
            }
            else
            {
                _message.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return _message.ShowDialog();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // Owners of the three listed types are left as they are on close; for any other
                // owner the dimming applied by Show is undone.
                if (Owner.GetType() != typeof(TeachMain) && Owner.GetType() != typeof(zalveza.Activity.ResourceUploadSuccessful) && Owner.GetType() != typeof(MyCloudsResWindow))//20161221--Moditfy--解决批量上传资源等弹出窗口后母窗口自转
                {
                    // The mask path applies only when no wrapping was done. When the content was
                    // wrapped, child 0 of the wrapper grid is the original content; it is detached
                    // before it becomes the window's content again, for the same single-parent
                    // reason as in Show.
                    if (Owner.GetType() == typeof(BeikeMain) && !wrapped)
                    {
                        BeikeMain bm = Owner as BeikeMain;
                        bm.gridMask.Visibility = Visibility.Hidden;
                    }
                    else if (wrapped)
                    {
                        Grid g = Owner.Content as Grid;
                        UIElement u = VisualTreeHelper.GetChild(g, 0) as UIElement;
                        g.Children.Remove(u);
                        Owner.Content = u;
                    }
                }
            }
            // A DialogResult of true makes ShowDialog, and so Show, return true to the caller.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 退出窗体
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // This is the same restoration as OK, except that a BatchlotShareClass owner is
                // also skipped here.
                if (Owner.GetType() != typeof(TeachMain) && Owner.GetType() != typeof(zalveza.Activity.ResourceUploadSuccessful) && Owner.GetType() != typeof(MyCloudsResWindow) && Owner.GetType() != typeof(zalveza.mycontrol.BatchlotShareClass))//20161109--Moditfy--解决批量上传资源等弹出窗口后母窗口自转  
                {
                    if (Owner.GetType() == typeof(BeikeMain) && !wrapped)
                    {
                        BeikeMain bm = Owner as BeikeMain;
                        bm.gridMask.Visibility = Visibility.Hidden;
                    }
                    else if (wrapped)
                    {
                        Grid g = Owner.Content as Grid;
                        UIElement u = VisualTreeHelper.GetChild(g, 0) as UIElement;
                        g.Children.Remove(u);
                        Owner.Content = u;
                    }
                }
            }
            // A DialogResult of false makes Show return false.
            this.DialogResult = false;
            this.Close();
        }
    }
}
