/*
 * Counts down from a caller-set number of seconds, showing the remaining value once a second.
 * Loading resets the stopwatch, shows the start value and starts a one-second DispatcherTimer. At
 * zero the window stops both timers and sets DialogResult to true. Closing the window early stops
 * the timers too.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;


namespace zalveza
{
    /// <summary>
    /// 计时器
    /// </summary>

    public partial class TimerPage : Window
    {
        #region 定义变量
        public DispatcherTimer timer;//计时器
        public Stopwatch sw = new Stopwatch();//秒表
        public Proces pro;
        /// <summary>
        /// Must be set before the window loads, because Window_Loaded reads it to display the start
        /// value.
        /// </summary>
        public int seconds;
        private TimeSpan ts;
        #endregion

        public TimerPage()
        {
            InitializeComponent();
            pro = new Proces();
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);//每隔一秒执行一次
            timer.Tick += new EventHandler(timer_Tick);
            this.Closed += new EventHandler(Window_Closed);

        }

        #region 计时器
        /// <summary>
        /// 定时器记时程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // The stopwatch starts on the first tick, one interval after loading, and is reset
            // when the count ends.
            if (!sw.IsRunning)
            {
                sw.Start();
            }
            // With seconds at 3, the ticks show 2, 1 and 0, and the third tick ends the count. A
            // start of 0 or less ends it on the first tick.
            seconds--;
            HourArea.Text = seconds.ToString();

            if (seconds <= 0)
            {
                timer.Stop();
                sw.Stop();
                sw.Reset();
                HourArea.Text = string.Format("{0}", 0);
                // Setting DialogResult closes a window opened with ShowDialog and makes that call
                // return true.
                this.DialogResult = true;
            }
        }
        #endregion

        #region 窗体事件
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This lets the user drag the window by pressing the left button anywhere on it.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            sw.Reset();
            timer.Stop();
            ts = new TimeSpan(0, 0, seconds);
            HourArea.Text = string.Format("{0}", seconds);
            timer.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A window closed before zero stops its countdown, so no tick reaches it afterwards.
            timer.Stop();
            sw.Stop();
        }
        #endregion

    }
}
