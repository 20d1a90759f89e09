/*
 * Hosts a video player for one resource inside the teaching window, teachMain, and lays a separate
 * drawing layer with two tool bars over it. The constructor prepares a polling timer and opens the
 * tool windows. The Loaded handler assigns the media source and, if requested, starts playback.
 * While the media plays, the timer copies the playback position to the seek bar and the time
 * label. Closing the tool bar tears the overlay down and hands pen state back to teachMain.
 * Window_Closed reports the total viewing time when a user is logged in.
 */
using bbtPublic;
using zalveza.mycontrol;
using zalveza.PublicClass;
using zalveza.ResView;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
namespace zalveza
{
	public partial class SKVideoPlay : UserControl
	{
		/// <summary>
		/// Path or URI of the media, taken from the resource and replaced when a file is picked in
		/// btnOpen_Click.
		/// </summary>
		private string O_VideoFileUrl = "";

		private HwndSource _hwndSource;

		public DispatcherTimer timer;

		public ToolLayer toolLayer;

		public ViewTool ViewTool_Left;

		public ViewTool ViewTool_Right;

		public InkCanvas inkCanvas;

		/// <summary>
		/// Set once at construction, so the reported viewing time runs from creation to
		/// Window_Closed rather than from the first Play.
		/// </summary>
		private DateTime PalyStart;

		private bool _IsPalyStated = false;

		/// <summary>
		/// Read only on the first Loaded that assigns a source, to decide whether playback starts
		/// without a click.
		/// </summary>
		private bool isAutoPlay = false;

		/// <summary>
		/// True between the seek thumb's drag start and drag end, so timer_Tick does not pull the
		/// thumb back while the user moves it.
		/// </summary>
		private bool isDragging = false;

		public TeachMain teachMain
		{
			get;
			set;
		}

		private ResourseInfo resInfo
		{
			get;
			set;
		}

		/// <summary>
		/// The setter only swaps the play button's image, showing pause while playing and play
		/// otherwise. Callers must call MediaEL.Play or Pause themselves.
		/// </summary>
		public bool IsPalyStated
		{
			get
			{
				return this._IsPalyStated;
			}
			set
			{
				this._IsPalyStated = value;
				if (this._IsPalyStated)
				{
					BitmapImage bitmapImage = new BitmapImage();
					bitmapImage.BeginInit();
					bitmapImage.UriSource = new Uri("skin/VideoPaly/mu_pause.png", UriKind.RelativeOrAbsolute);
					bitmapImage.EndInit();
					ImageBrush background = new ImageBrush
					{
						ImageSource = bitmapImage,
						Stretch = Stretch.Uniform
					};
					this.btnPlay.Background = background;
					return;
				}
				BitmapImage bitmapImage2 = new BitmapImage();
				bitmapImage2.BeginInit();
				bitmapImage2.UriSource = new Uri("skin/VideoPaly/mu_play.png", UriKind.RelativeOrAbsolute);
				bitmapImage2.EndInit();
				ImageBrush background2 = new ImageBrush
				{
					ImageSource = bitmapImage2,
					Stretch = Stretch.Uniform
				};
				this.btnPlay.Background = background2;
			}
		}

		/// <summary>
		/// The timer is created but not started here. The tool windows are sized from
		/// teachMain.border_res.RenderSize, so that border must already be laid out when this
		/// control is built.
		/// </summary>
		public SKVideoPlay(ResourseInfo resInfo, bool isPaly, TeachMain teachMain)
		{
			this.InitializeComponent();
			this.teachMain = teachMain;
			this.resInfo = resInfo;
			this.timer = new DispatcherTimer();
			this.timer.Interval = TimeSpan.FromMilliseconds(10.0);
			this.timer.Tick += new EventHandler(this.timer_Tick);
			this.O_VideoFileUrl = resInfo.FileUrl;
			this.PalyStart = DateTime.Now;
			if (isPaly)
			{
				this.isAutoPlay = isPaly;
			}
			this.InitToolLayer();
		}

		private void grdMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void ResizePressed(object sender, MouseEventArgs e)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			// The element's name minus "Resize" gives the edge passed to ResizeWind, for example
			// "ResizeLeft" becomes "Left".
			string tag = frameworkElement.Name.Replace("Resize", "");
			bool flag = e.LeftButton == MouseButtonState.Pressed;
			if (flag)
			{
				// _hwndSource is the window the control is shown in (set in TSWindow_Loaded).
				BaseWindow.ResizeWind(this._hwndSource.Handle, tag);
			}
		}

		private void grdMain_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void TSWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this._hwndSource = (HwndSource)PresentationSource.FromVisual(this);
			bool flag = this.inkCanvas == null;
			if (flag)
			{
				ResourseInfo resourseInfo = (this.teachMain.tabControl.SelectedItem as TabItem).Tag as ResourseInfo;
				bool flag2 = resourseInfo.resId != this.resInfo.resId;
				if (flag2)
				{
					this.toolLayer.Visibility = Visibility.Collapsed;
					this.ViewTool_Left.Visibility = Visibility.Collapsed;
					this.ViewTool_Right.Visibility = Visibility.Collapsed;
				}
			}
			// Loaded can fire again when the control is re-added to the visual tree. Assigning the
			// source only while it is still null stops the video from restarting each time.
			bool flag3 = this.MediaEL.Source == null;
			if (flag3)
			{
				this.MediaEL.Source = new Uri(this.O_VideoFileUrl, UriKind.RelativeOrAbsolute);
				bool flag4 = this.isAutoPlay;
				if (flag4)
				{
					this.MediaEL.Play();
					this.timer.Start();
					this.IsPalyStated = true;
				}
			}
			this.teachMain.loading.Hide();
		}

		private void MediaEL_MediaOpened(object sender, RoutedEventArgs e)
		{
			bool hasTimeSpan = this.MediaEL.NaturalDuration.HasTimeSpan;
			if (hasTimeSpan)
			{
				TimeSpan timeSpan = this.MediaEL.NaturalDuration.TimeSpan;
				this.seekBar.Maximum = timeSpan.TotalSeconds;
				this.seekBar.SmallChange = 1.0;
				// Uses the seconds component of the duration, not the total, with integer
				// division. For a length of 2:35, 35 / 10 = 3, so LargeChange is 3. For 1:05 it is
				// 0.
				this.seekBar.LargeChange = (double)Math.Min(10, timeSpan.Seconds / 10);
				this.sliderVolume.Value = (double)this.MediaEL.Volume;
				// Hours, minutes and seconds are padded to two digits, for example 01:02:05. Any
				// days component is not shown.
				this.lbTotalTime.Content = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
			}
			this.timer.Start();
		}

		/// <summary>
		/// Fires every 10 ms. It mirrors MediaEL.Position onto the seek bar and the current-time
		/// label, using the same hh:mm:ss format as the total.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			bool flag = !this.isDragging;
			if (flag)
			{
				this.seekBar.Value = this.MediaEL.Position.TotalSeconds;
				this.lbCurTime.Content = this.MediaEL.Position.Hours.ToString("00") + ":" + this.MediaEL.Position.Minutes.ToString("00") + ":" + this.MediaEL.Position.Seconds.ToString("00");
			}
		}

		private void seekBar_DragStarted(object sender, DragStartedEventArgs e)
		{
			this.isDragging = true;
		}

		private void seekBar_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			this.isDragging = false;
			// The seek is applied only once, when the drag ends. Values the bar passes through
			// during the drag never move the media.
			this.MediaEL.Position = TimeSpan.FromSeconds(this.seekBar.Value);
		}

		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			bool isPalyStated = this.IsPalyStated;
			if (isPalyStated)
			{
				this.MediaEL.Pause();
				this.IsPalyStated = false;
			}
			else
			{
				this.MediaEL.Play();
				this.IsPalyStated = true;
			}
		}

		private void btnPause_Click(object sender, RoutedEventArgs e)
		{
			this.MediaEL.Pause();
		}

		private void btnStop_Click(object sender, RoutedEventArgs e)
		{
			this.MediaEL.Stop();
			// Stop resets the position, and Close then releases the opened media. The total-time
			// label is cleared to match.
			this.MediaEL.Close();
			this.IsPalyStated = false;
			this.lbTotalTime.Content = "00:00:00";
		}

		private void sliderVolume_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			this.MediaEL.Volume = (double)this.sliderVolume.Value;
		}

		private void MediaEL_MediaEnded(object sender, RoutedEventArgs e)
		{
			this.MediaEL.Stop();
			this.MediaEL.Close();
			this.lbTotalTime.Content = "00:00:00";
			this.btnPlay.Content = "播放";
			this.IsPalyStated = false;
		}

		public void Window_Closed(object sender, EventArgs e)
		{
			// Stopping the timer first ends the position polling before the statistics are sent.
			this.timer.Stop();
			TimeSpan t = DateTime.Now.Subtract(this.PalyStart);
			bool isLogin = BBTPublic.IsLogin;
			if (isLogin)
			{
				Delegate_Video_Action delegate_Video_Action = new Delegate_Video_Action(FunctionStatistic.Video_Action);
				// Sent asynchronously through BeginInvoke, so closing does not wait for it. The
				// duration is truncated to whole seconds, so 95.7 s is sent as "95". Both
				// timestamps are written as yyyy-MM-dd HH:mm:ss.
				delegate_Video_Action.BeginInvoke(this.resInfo.jjyResId, this.resInfo.resName, "4", "0", "0016", ((long)t.TotalSeconds).ToString("0"), "1", this.PalyStart.ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "FC_0034", null, null);
			}
		}

		private void MediaEL_MediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			// A message box appears only when the error text exactly matches this one string. Any
			// other failure is ignored silently.
			bool flag = e.ErrorException.Message == "找不到媒体文件";
			if (flag)
			{
				MessageBox.Show("缺少解码器！");
			}
		}

		private void btnOpen_Click(object sender, RoutedEventArgs e)
		{
			// Only FileName, the first selection, is used. Playback and the timer start at once,
			// replacing the current source.
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openFileDialog.Multiselect = true;
			openFileDialog.Title = "请选择任意一个媒体文件";
			openFileDialog.Filter = "*.mp4|*.mp4";
			bool flag = openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
			if (flag)
			{
				this.O_VideoFileUrl = openFileDialog.FileName;
				this.MediaEL.Source = new Uri(this.O_VideoFileUrl, UriKind.RelativeOrAbsolute);
				this.MediaEL.Play();
				this.timer.Start();
			}
		}

		private void InitToolLayer()
		{
			// The ink canvas is transparent with a 10-pixel margin. It is placed in the tool
			// layer's blackboard, not in this control, so strokes are drawn over the video from a
			// separate window.
			this.inkCanvas = new InkCanvas();
			this.inkCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.inkCanvas.VerticalAlignment = VerticalAlignment.Stretch;
			SolidColorBrush background = new SolidColorBrush(Colors.Transparent);
			this.inkCanvas.Background = background;
			this.inkCanvas.Margin = new Thickness(10.0, 10.0, 10.0, 10.0);
			this.teachMain.border_res.Visibility = Visibility.Visible;
			this.teachMain.DrawBg = 1;
			this.toolLayer = new ToolLayer();
			// The layer sits at (10, 10) and is 10 narrower and 25 shorter than border_res. For
			// example, an 800×600 border gives a 790×575 layer.
			this.toolLayer.Width = this.teachMain.border_res.RenderSize.Width - 10.0;
			this.toolLayer.Height = this.teachMain.border_res.RenderSize.Height - 25.0;
			this.toolLayer.Left = 10.0;
			this.toolLayer.Top = 10.0;
			this.toolLayer.Owner = this.teachMain;
			this.toolLayer.Show();
			this.ViewTool_Left = new ViewTool(this.resInfo.isLocalResource);
			this.ViewTool_Left.ButtonVisible("mp4");
			this.ViewTool_Left.PositionTag = "Left";
			this.ViewTool_Left.OwnerName = "SKVideoPlay";
			this.ViewTool_Left.Left = 30.0;
			// Both tool bars are bottom-aligned: Top is border height − 25 − bar height. The right
			// bar also uses ViewTool_Left.Height, so the two share a row.
			this.ViewTool_Left.Top = this.teachMain.border_res.RenderSize.Height - 25.0 - this.ViewTool_Left.Height;
			this.ViewTool_Left.Owner = this.toolLayer;
			this.ViewTool_Left.CloseClick += new ViewTool.CloseClickEventHandler(this.ViewTool_CloseClick);
			this.ViewTool_Left.SendClick += new ViewTool.SendClickEventHandler(this.ViewTool_SendClick);
			this.ViewTool_Left.Show();
			this.ViewTool_Right = new ViewTool(this.resInfo.isLocalResource);
			this.ViewTool_Right.ButtonVisible("mp4");
			this.ViewTool_Right.PositionTag = "Right";
			this.ViewTool_Right.OwnerName = "SKVideoPlay";
			// For an 800-wide border and a 200-wide bar, Left = 800 + 10 − 200 = 610.
			this.ViewTool_Right.Left = this.teachMain.border_res.RenderSize.Width + 10.0 - this.ViewTool_Right.Width;
			this.ViewTool_Right.CloseClick += new ViewTool.CloseClickEventHandler(this.ViewTool_CloseClick);
			this.ViewTool_Right.SendClick += new ViewTool.SendClickEventHandler(this.ViewTool_SendClick);
			this.ViewTool_Right.Top = this.teachMain.border_res.RenderSize.Height - 25.0 - this.ViewTool_Left.Height;
			this.ViewTool_Right.Owner = this.toolLayer;
			this.ViewTool_Right.Show();
			// drawMode must be set before InitCanvas, which receives it together with the shared
			// pen colour and thickness.
			this.teachMain.drawMode = "drawPen";
			InkCanvas inkCanvas = this.inkCanvas;
			this.toolLayer.border_blackboard.Child = inkCanvas;
			this.toolLayer.InitCanvas(inkCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, this.teachMain.drawMode);
		}

		private void ViewTool_CloseClick(object sender, RoutedEventArgs e)
		{
			// Errors from closing the media are ignored, so the rest of the teardown still runs.
			// The outer catch swallows any other failure, and the steps after it are then skipped.
			try
			{
				try
				{
					this.MediaEL.Close();
				}
				catch
				{
				}
				this.teachMain.border_res.Visibility = Visibility.Collapsed;
				this.teachMain.btnSwitchKj.Visibility = Visibility.Collapsed;
				this.teachMain.btnSwitchLb.Visibility = Visibility.Collapsed;
				this.teachMain.ViewTool_Left.Visibility = Visibility.Visible;
				this.teachMain.ViewTool_Right.Visibility = Visibility.Visible;
				// Returns teachMain to its own pen tools and clears its background mode and
				// current resource. Only after that is the tool layer, which owns both tool bars,
				// closed.
				this.teachMain.InitPen_2(this.inkCanvas);
				this.teachMain.DrawBg = 0;
				this.teachMain.resInfo = null;
				this.toolLayer.Close();
			}
			catch
			{
			}
		}

		private void ViewTool_SendClick(object sender, RoutedEventArgs e)
		{
			// With no class list, the user is only alerted and nothing is sent.
			bool flag = LoginInfo.classList == null;
			if (flag)
			{
				Alert.Show("当前账号还没有班级，请先绑定班级信息！", this.teachMain);
			}
			else
			{
				SelectClass selectClass = new SelectClass("请选择接收班级");
				selectClass.Owner = this.teachMain;
				bool? flag2 = selectClass.ShowDialog();
				// Continues only when the dialog returns true. False or null, such as a cancelled
				// dialog, ends the handler.
				bool flag3 = !(flag2.GetValueOrDefault() == true & flag2 != null);
				if (!flag3)
				{
					string message = "";
					// Reads the chosen class from the PersonalityClass fields and fills message
					// with the outcome, which is then shown in a message box.
					ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID, PersonalityClass.GradeName, PersonalityClass.ClassName, this.resInfo, ref message);
					MsgBoxEx msgBoxEx = new MsgBoxEx(2, message);
					msgBoxEx.Show();
				}
			}
		}
	}
}
