/*
 * Both constructors turn their icon choice into a symbol and a colour and hand them to Init. Init
 * fills the icon, its background and the message, then arms a three-second timer. The timer starts
 * only once the window has loaded, and it is stopped when the window closes, whether by the timer
 * or by a click.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace zalveza.mycontrol
{
    /// <summary>
    /// Message window with an icon (kind 1 information, 2 warning, 5 error, or a MasBoxIcon); it
    /// closes by itself after a few seconds or on a click.
    /// </summary>
    public partial class MsgBoxEx : Window
    {
        public enum MasBoxIcon
        {
            Success,
            Error
        }

        public MsgBoxEx(int kind, string message)
        {
            InitializeComponent();
            // Any kind other than 5 or 2 falls through to the blue "i", so kind 1 and unknown
            // values look the same.
            Init(kind == 5 ? "×" : kind == 2 ? "!" : "i", kind == 5 ? Colors.Red : kind == 2 ? Colors.Orange : Colors.DodgerBlue, message);
        }

        public MsgBoxEx(MasBoxIcon icon, string message)
        {
            InitializeComponent();
            Init(icon == MasBoxIcon.Error ? "×" : "✓", icon == MasBoxIcon.Error ? Colors.Red : Colors.SeaGreen, message);
        }

        private void Init(string symbol, Color color, string message)
        {
            txtIcon.Text = symbol;
            iconBorder.Background = new SolidColorBrush(color);
            txtMessage.Text = message;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            // A DispatcherTimer repeats by default, so it is stopped before Close to make it fire
            // only once.
            timer.Tick += (s, e) => { timer.Stop(); Close(); };
            Loaded += (s, e) => timer.Start();
            Closed += (s, e) => timer.Stop();
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
