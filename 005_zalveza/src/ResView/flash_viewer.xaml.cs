/*
 * Shows one resource in a Flash player hosted inside a WPF user control, with a transparent ink
 * canvas and two button bars in separate windows over the main teaching window. The constructor
 * builds those overlay windows at once, but the ActiveX player is created on the first Loaded
 * event only. FLV files play through play.swf from the application directory, which receives the
 * file path as a Flash variable; other files load directly as the movie. Closing restores the main
 * window's own drawing state and closes the tool layer, and sending delivers the resource to a
 * class chosen in a dialog.
 */
using AxShockwaveFlashObjects;
using bbtPublic;
using zalveza.PublicClass;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace zalveza.ResView
{
    /// <summary>
    /// flash_viewer.xaml 的交互逻辑
    /// </summary>
    public partial class flash_viewer : UserControl
    {
        /// <summary>
        /// Read only while the player is first created on Loaded, so filePath and isFlv must be set
        /// before the control loads and later changes have no effect.
        /// </summary>
        public string filePath { get; set; }
        public bool isFlv { get; set; }
        public ToolLayer toolLayer; //工具栏

        public ViewTool ViewTool_Left; //左侧按钮
        public ViewTool ViewTool_Right; //右侧按钮

        public TeachMain teachMain { get; set; } //主窗口
        ResourseInfo resInfo { get; set; } //资源信息
        public InkCanvas inkCanvas;//笔迹画布

        public AxShockwaveFlash flasPalyer;//flash播放器

        public flash_viewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            // Both fields are assigned before InitToolLayer runs, because it reads teachMain's
            // border and resInfo.
            this.teachMain = teachMain;
            this.resInfo = resInfo;
            InitToolLayer();
        }

        /// <summary>
        /// 界面加载事件处理
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The null check keeps a second Loaded event from creating another player or
                // reloading the movie.
                if (flasPalyer == null)
                {
                    flasPalyer = new AxShockwaveFlash();
                    ((System.ComponentModel.ISupportInitialize)(this.flasPalyer)).BeginInit();
                    // Movie and FlashVars are set only after the control has been hosted between
                    // BeginInit and EndInit.
                    this.winHost.Child = this.flasPalyer;
                    ((System.ComponentModel.ISupportInitialize)(this.flasPalyer)).EndInit();
                    try
                    {
                        if (isFlv == true)
                        {
                            // For example, a filePath of C:\a.flv gives FlashVars of
                            // vcastr_file=C:\a.flv&IsAutoPlay=1, which play.swf receives when it
                            // loads.
                            flasPalyer.FlashVars = "vcastr_file=" + filePath + "&IsAutoPlay=1";
                            flasPalyer.LoadMovie(0, AppDomain.CurrentDomain.BaseDirectory + "\\play.swf");
                            flasPalyer.Play();
                        }
                        else
                        {
                            flasPalyer.Movie = filePath;
                            flasPalyer.ScaleMode = 2;
                            flasPalyer.Play();
                        }
                        // Only the viewer for the resource in the selected tab keeps its toolbars
                        // visible; a viewer loaded behind another tab hides its tool layer and
                        // both button bars. A null selected item or tag throws here and is
                        // reported by the catch, as a failed movie load is.
                        if (((teachMain.tabControl.SelectedItem as TabItem).Tag as ResourseInfo).resId == resInfo.resId)
                        {
                        }
                        else
                        {
                            toolLayer.Visibility = Visibility.Hidden;
                            ViewTool_Left.Visibility = Visibility.Hidden;
                            ViewTool_Right.Visibility = Visibility.Hidden;
                        }
            
                    }
                    catch (Exception ex)
                    {
                        mycontrol.Alert.Show("Flash资源打开失败：" + ex.Message, teachMain);
                    }
                }
            }
            catch (Exception ee)
            {
                // The Flash player could not be created, e.g. its ActiveX component is missing.
                mycontrol.Alert.Show("Flash资源打开失败：" + ee.Message, teachMain);
            }
            // Runs after both success and failure, and on repeated loads, so the loading indicator
            // never stays up.
            teachMain.loading.Hide();

        }

        /// <summary>
        /// 初始化工具层
        /// </summary>
        private void InitToolLayer()
        {
            inkCanvas = new InkCanvas();
            inkCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            inkCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // Unlike a null background, a Transparent brush is hit-testable, so strokes can start
            // anywhere on the canvas.
            SolidColorBrush transparentBrush = new SolidColorBrush();
            transparentBrush.Color = System.Windows.Media.Colors.Transparent;

            inkCanvas.Background = transparentBrush;

            inkCanvas.Margin = new System.Windows.Thickness(10, 10, 10, 10);

            teachMain.border_res.Visibility = Visibility.Visible;
            // DrawBg is set to 1 while a resource is shown and set back to 0 by the close handler.
            teachMain.DrawBg = 1;

            toolLayer = new ToolLayer();
            // The sizes come from the resource border's RenderSize: a 1000 by 700 border gives a
            // 990 by 675 tool layer at (10, 10).
            toolLayer.Width = teachMain.border_res.RenderSize.Width - 10;
            toolLayer.Height = teachMain.border_res.RenderSize.Height - 25;
            toolLayer.Left = 10;
            toolLayer.Top = 10;
            toolLayer.Owner = teachMain;
            toolLayer.Show();

            //初始化按钮
            ViewTool_Left = new ViewTool(resInfo.isLocalResource);
            ViewTool_Left.ButtonVisible("swf");
            ViewTool_Left.PositionTag = "Left";
            ViewTool_Left.OwnerName = "flash_viewer";
            ViewTool_Left.Left = 30;
            // Puts the bar 25 above the border's bottom edge: with a 700-high border and a 50-high
            // bar, Top is 625.
            ViewTool_Left.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            // Owning the bars by the tool layer keeps them above it and closes them when the tool
            // layer closes.
            ViewTool_Left.Owner = toolLayer;
            //关闭事件处理
            ViewTool_Left.CloseClick += ViewTool_CloseClick;
            //发送事件处理
            ViewTool_Left.SendClick += ViewTool_SendClick;
            ViewTool_Left.Show();


            ViewTool_Right = new ViewTool(resInfo.isLocalResource);
            ViewTool_Right.ButtonVisible("swf");
            ViewTool_Right.PositionTag = "Right";
            ViewTool_Right.OwnerName = "flash_viewer";
            // With a 1000-wide border and a 200-wide bar, Left is 810.
            ViewTool_Right.Left = teachMain.border_res.RenderSize.Width + 10 - ViewTool_Right.Width;
            ViewTool_Right.CloseClick += ViewTool_CloseClick;
            ViewTool_Right.SendClick += ViewTool_SendClick;
            // Must be set before InitCanvas below, which takes drawMode as the initial tool.
            teachMain.drawMode = "drawPen";
            // Uses the left bar's height, so both bars sit on the same row.
            ViewTool_Right.Top = teachMain.border_res.RenderSize.Height - 25 - ViewTool_Left.Height;
            ViewTool_Right.Owner = toolLayer;
            ViewTool_Right.Show();
            

            toolLayer.border_blackboard.Child = inkCanvas;


            // Called after the canvas has been placed in the tool layer's border.
            toolLayer.InitCanvas(inkCanvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);

        }


        /// <summary>
        /// 关闭按钮事件处理
        /// </summary>
        private void ViewTool_CloseClick(object sender, RoutedEventArgs e)
        {

            try
            {
                teachMain.border_res.Visibility = Visibility.Hidden;
                teachMain.btnSwitchKj.Visibility = Visibility.Hidden;
                teachMain.btnSwitchLb.Visibility = Visibility.Hidden;

                teachMain.ViewTool_Left.Visibility = Visibility.Visible;
                teachMain.ViewTool_Right.Visibility = Visibility.Visible;

                // Re-initialises the pen on the main window's current page canvas, selected by
                // canvasIndex.
                teachMain.InitPen_2(teachMain.listCanvas[teachMain.canvasIndex]);
                teachMain.DrawBg = 0;
                teachMain.resInfo = null;

                // Any exception in the steps above is swallowed, and Close is then skipped.
                toolLayer.Close();
            }
            catch { }
        }

        /// <summary>
        /// 发送按钮事件处理
        /// </summary>
        private void ViewTool_SendClick(object sender, RoutedEventArgs e)
        {
            // Only a null class list is rejected; an empty list still opens the dialog.
            if (LoginInfo.classList == null)
            {
                mycontrol.Alert.Show("当前账号还没有班级，请先绑定班级信息！", teachMain);
                return;
            }

            SelectClass selectClass = new SelectClass("请选择接收班级");
            selectClass.Owner = teachMain;
            string msg;
            if (selectClass.ShowDialog() == true)
            {
                msg = "";
                // Sends with the class and grade values held in PersonalityClass; a cancelled
                // dialog sends nothing.
                ResourseHelper.SendRes_ToClass(PersonalityClass.ClassID, PersonalityClass.GradeID,
                    PersonalityClass.GradeName, PersonalityClass.ClassName, resInfo, ref msg);

                // msg is filled through the ref parameter and shown as the result of the send.
                mycontrol.MsgBoxEx msgBox = new mycontrol.MsgBoxEx(2, msg);
                msgBox.Show();
            }
        }
    }
}
