/*
 * A small toolbar window that shows the elapsed time of a recording held in a shared BBTRecord
 * while the ScreenRecording window is hidden. The constructor places it at the right edge of the
 * screen and paints the starting time. Window_Loaded then installs a KeyboardHook and starts a
 * one-second DispatcherTimer that redraws the time from the record. A click, a double-click or F10
 * each call btnPause_Click on the ScreenRecording window, show that window again and close the
 * toolbar. Messages 0x0074, 0x0077 and 0x0075, caught by a WndProc hook attached in
 * SourceInitialized, hide, show or close the toolbar.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Controls;
using zalveza.PublicPage;
using bbtPublic;
using bbtPublic.Win32;

namespace zalveza
{
    public partial class ToolMostPage : Window
    {
        /// <summary>
        /// Copied from record.seconds once in the constructor for the first time label; each tick
        /// reads record.seconds again instead of this field.
        /// </summary>
        int seconds = 0;
        BBTRecord record;
        //系统时钟控件  
        //用于数据录制间隔的控件  
        public DispatcherTimer timer;

        /// <summary>
        /// Compared with "备课" to choose the start height and whether the owner BeikeMain's gridMask
        /// is shown again when the toolbar gives way to the recorder.
        /// </summary>
        private string strFrom;

        private IntPtr FromPagehwnd = IntPtr.Zero;

        //声明线程方法
        private delegate void AsyncSentMessage(IntPtr openFormHandle, int intFlag);

        //屏幕录制导入SendMessage来传输窗口的句柄
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        private IntPtr thisHandle = IntPtr.Zero;

        //钩子程序
        private KeyboardHook keyHook = null;

        ScreenRecording screenRecording;

        /// <summary>
        /// The owner, the shared record and the recorder window are stored here, but the hook and
        /// timer are only started in Window_Loaded.
        /// </summary>
        public ToolMostPage(IntPtr intPtr, ScreenRecording screenRecording, BBTRecord bbtRecord, string strFrom)
        {
            this.InitializeComponent();
            this.strFrom = strFrom;
            //设置窗体开始工具条的位置在底
            if (strFrom == "备课")
            {
                // For "备课" the toolbar sits flush on the bottom of the work area, and otherwise
                // one toolbar height higher. With a work area 1040 high and a window 60 high, Top
                // is 980 or 920.
                Top = System.Windows.SystemParameters.WorkArea.Height - this.Height;
            }
            else
            {
                Top = System.Windows.SystemParameters.WorkArea.Height - this.Height * 2;
            }
            // Right-aligns the toolbar against the primary screen's width.
            Left = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width;
            FromPagehwnd = intPtr;
            this.screenRecording = screenRecording;
            record = bbtRecord;

            // The timer only redraws, so a one-second interval matches the whole-second resolution
            // of record.seconds.
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
            // Painting the label here shows the current elapsed time before the first tick. For
            // example, 3725 seconds gives 01:02:05.
            seconds = record.seconds;
            TimeSpan ts = new TimeSpan(0, 0, seconds);
            HourArea.Content = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // While the record is not recording, or is parsing, ticks change nothing, so the label
            // and indicator freeze at their last values.
            if (record.isRecording && !record.isParsing)
            {
                int sec = record.seconds;
                TimeSpan ts = new TimeSpan(0, 0, record.seconds);
                HourArea.Content = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                // Even seconds paint the indicator white and odd seconds red, so it blinks once a
                // second while recording runs.
                if (sec % 2 == 0)
                {
                    toolSt.Fill = new SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    toolSt.Fill = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The hook and the timer start together here and are stopped together by the Closed
            // handler below.
            keyHook = new KeyboardHook();
            keyHook.OnKeyDownEvent += new KeyboardHook.KeyDownEvent(KeyDown_Event);
            keyHook.SetHook();
            timer.Start();
            // However the toolbar closes (click, double-click, F10), its hook and clock stop with it.
            Closed += delegate { keyHook.UnHook(); timer.Stop(); };
        }

        #region 发送Handle
        /// <summary>
        /// 发送Handle信息至目标窗口
        /// </summary>
        /// <param name="openFormHandle">目标窗口句柄</param>
        /// <param name="intFlag">标识</param>
        private void SendMessageTo_OpenForm(IntPtr openFormHandle, int intFlag)
        {
            //判断是否输出窗口句柄为空
            if (IntPtr.Zero != openFormHandle)
            {
                //发送信息至录制端
                SendMessage(openFormHandle, intFlag, (int)thisHandle, 0);
            }
        }
        #endregion
        /// <summary>
        /// The window's HWND exists only from SourceInitialized on, so WndProc can be attached no
        /// earlier.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            //在窗体上添加消息钩子
            IntPtr ipHwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(ipHwnd).AddHook(new HwndSourceHook(WndProc));
        }

        //消息接收
        #region 消息接收处理的方法WndProc(主界面隐藏与显示准备)
        /// <summary>
        /// 消息接收处理的方法WndProc
        /// </summary>
        /// <param name="hwnd">窗口句柄</param>
        /// <param name="msg">消息</param>
        /// <param name="wParam">消息参数</param>
        /// <param name="lParam">消息参数</param>
        /// <param name="handled">是否已被处理</param>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                               IntPtr lParam, ref bool handled)
        {
            //判断接收自录播端传回来的控制消息
            switch (msg)
            {
                //隐藏窗口
                case 0x0074:
                    Hide();
                    break;
                //显示窗口
                case 0x0077:
                    Show();
                    Activate();
                    break;
                //关闭窗口
                case 0x0075:
                    Close();
                    break;
            }
            // handled is never set, so every message, including these three, still goes on to
            // normal processing.
            return IntPtr.Zero;
        }
        #endregion

        /// <summary>
        /// Runs the same steps as a single click: pause, show the BeikeMain mask for "备课", show the
        /// recorder, then close. Closing last lets the Closed handler remove the hook and stop the
        /// timer.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            screenRecording.btnPause_Click(null, null);
            if (strFrom == "备课")
            {
                BeikeMain bkMain = screenRecording.Owner as BeikeMain;
                if (bkMain != null)
                {
                    bkMain.gridMask.Visibility = Visibility.Visible;
                }
            }
            screenRecording.Show();
            Close();
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            screenRecording.btnPause_Click(null, null);
            if (strFrom == "备课")
            {
                BeikeMain bkMain = screenRecording.Owner as BeikeMain;
                if (bkMain != null)
                {
                    bkMain.gridMask.Visibility = Visibility.Visible;
                }
            }
            screenRecording.Show();
            Close();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {

        }
        #region 全局键盘事件
        /// <summary>
        /// Converts the hook's virtual-key code to a WPF Key. Only F10 acts, and every other key is
        /// ignored.
        /// </summary>
        private void KeyDown_Event(object sender, KeyboardHookStruct e)
        {
            Key key = KeyInterop.KeyFromVirtualKey(e.vkCode);

            if (key == Key.F10)
            {
                // Removing the hook first stops further key events from arriving while the toolbar
                // shuts down and the recorder comes back.
                keyHook.UnHook();


                Close();
                timer.Stop();
                screenRecording.btnPause_Click(null, null);
                if (strFrom == "备课")
                {
                    BeikeMain bkMain = screenRecording.Owner as BeikeMain;
                    if (bkMain != null)
                    {
                        bkMain.gridMask.Visibility = Visibility.Visible;
                    }
                }
                // Unlike the mouse paths, F10 also activates the recorder so that it comes to the
                // front.
                screenRecording.Show();
                screenRecording.Activate();
            }

        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the toolbar drags it.
            DragMove();
        }
    }
}
