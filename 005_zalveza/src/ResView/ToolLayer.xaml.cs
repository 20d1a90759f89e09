/*
 * Backs a transparent ink overlay window that sits over a resource shown by its owning TeachMain
 * window, and lets the user draw on it, erase, turn slides and close the viewer. Every handler
 * casts Owner to TeachMain and reads its resInfo.resExt, so the window must be owned by a
 * TeachMain whose resource info is set before any button is used. For ppt and pptx resources,
 * erasing acts on the current slide's own InkCanvas from TMain.pptview.listCanvas. For any other
 * resource it acts on this window's inkCanvas. Pen setup goes through one of the InitCanvas
 * overloads, which replace the shared inkDA attributes on each call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;

namespace zalveza.ResView
{
    /// <summary>
    /// ToolLayer.xaml 的交互逻辑
    /// </summary>
    public partial class ToolLayer : System.Windows.Window
    {
        /// <summary>
        /// Holds the drawing attributes built by the most recent InitCanvas call; each call creates
        /// a new instance instead of changing the old one.
        /// </summary>
        DrawingAttributes inkDA;

        public ToolLayer()
        {
            InitializeComponent();
            // The fully transparent brush gives the canvas a non-null background, so WPF hit-tests
            // the whole area and takes mouse input for ink while the content below stays visible.
            SolidColorBrush scb = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            scb.Opacity = 0;
            this.inkCanvas.Background = scb;
        }
        /// <summary>
        /// 播放器关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ppt_viewer_close_Click(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null if the owner is not a TeachMain, and the next line would then
            // throw; the handlers below rely on the same precondition.
            TeachMain TMain = this.Owner as TeachMain;
            // Each extension check is a separate if, so only the branch matching the lowercased
            // extension runs, and the window is collapsed whatever the type.
            if("mp4".Equals(TMain.resInfo.resExt.ToLower()))
            {
                TMain.ViewTool_Right.Visibility = Visibility.Visible;
                TMain.ViewTool_Left.Visibility = Visibility.Visible;
                TMain.Close_VideoPlayViwer();
            }
            if ("ppt".Equals(TMain.resInfo.resExt.ToLower()) || "pptx".Equals(TMain.resInfo.resExt.ToLower()))
            {
                TMain.ViewTool_Right.Visibility = Visibility.Visible;
                TMain.ViewTool_Left.Visibility = Visibility.Visible;
                TMain.ReleasePPT_Viwer();
                TMain.InitDrawMode_2();
            }
            if ("swf".Equals(TMain.resInfo.resExt.ToLower()))
            {
                TMain.ViewTool_Right.Visibility = Visibility.Visible;
                TMain.ViewTool_Left.Visibility = Visibility.Visible;
                TMain.ReleaseFlash_Viwer();
            }
            // Image viewing restores the previous and next buttons and hides the zoom buttons on
            // both side toolbars before releasing the picture viewer.
            if ("png".Equals(TMain.resInfo.resExt.ToLower()) || "jpg".Equals(TMain.resInfo.resExt.ToLower()) || "gif".Equals(TMain.resInfo.resExt.ToLower()))
            {
                TMain.ViewTool_Left.btn_Next.Visibility = Visibility.Visible;
                TMain.ViewTool_Left.btn_Pre.Visibility = Visibility.Visible;
                TMain.ViewTool_Left.btnZoomIn.Visibility = Visibility.Collapsed;
                TMain.ViewTool_Left.btnZoomOut.Visibility = Visibility.Collapsed;
                TMain.ViewTool_Right.btn_Next.Visibility = Visibility.Visible;
                TMain.ViewTool_Right.btn_Pre.Visibility = Visibility.Visible;
                TMain.ViewTool_Right.btnZoomIn.Visibility = Visibility.Collapsed;
                TMain.ViewTool_Right.btnZoomOut.Visibility = Visibility.Collapsed;
                TMain.Release_PicViewer();
            }
            this.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 上一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Pre_left_Click(object sender, RoutedEventArgs e)
        {
            TeachMain TMain = this.Owner as TeachMain;
            // The slide viewer is activated first so the synthesized key event sent next reaches
            // it rather than this overlay.
            TMain.pptview.dsoFramer.Activate();
            Win32.keybd_event(33, Win32.MapVirtualKey(33, 0), 0, 0);

            // Strokes are cleared after each page turn, so ink drawn on the overlay does not carry
            // over to the next slide.
            this.inkCanvas.Strokes.Clear();
        }
        /// <summary>
        /// 下一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Next_left_Click(object sender, RoutedEventArgs e)
        {
            TeachMain TMain = this.Owner as TeachMain;
            TMain.pptview.dsoFramer.Activate();
            Win32.keybd_event(34, Win32.MapVirtualKey(34, 0), 0, 0);
            this.inkCanvas.Strokes.Clear();
        }
        /// <summary>
        /// 上一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Pre_right_Click(object sender, RoutedEventArgs e)
        {
            TeachMain TMain = this.Owner as TeachMain;
            TMain.pptview.dsoFramer.Activate();
            // Same behaviour as the left-side previous button, wired to the right-side toolbar.
            Win32.keybd_event(33, Win32.MapVirtualKey(33, 0), 0, 0);
            this.inkCanvas.Strokes.Clear();
        }
        /// <summary>
        /// 下一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Next_right_Click(object sender, RoutedEventArgs e)
        {
            TeachMain TMain = this.Owner as TeachMain;
            TMain.pptview.dsoFramer.Activate();
            // Same behaviour as the left-side next button, wired to the right-side toolbar.
            Win32.keybd_event(34, Win32.MapVirtualKey(34, 0), 0, 0);
            this.inkCanvas.Strokes.Clear();
        }


        /// <summary>
        /// 流体填充颜色 大小
        /// </summary>
        /// <param name="color"></param>
        public void InitCanvas(InkCanvas canvas, Color color, int size, string drawMode)
        {
            // A new attributes object is created even in erase mode, but only the pen branch
            // assigns it to the canvas.
            inkDA = new System.Windows.Ink.DrawingAttributes();
            //画笔绘制类型
            if (drawMode.Equals("erase"))
            {
                // Erase mode ignores color and size and uses a fixed 40 by 40 elliptical eraser
                // with the system cursor, including when the stylus is inverted.
                canvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                canvas.UseCustomCursor = false;
                canvas.EditingModeInverted = InkCanvasEditingMode.EraseByPoint;
                canvas.EraserShape = new EllipseStylusShape(40.0, 40.0);
            }
            else
            {
                // The preset pens ignore the color argument: for example InitCanvas(c,
                // Colors.Green, 4, "redPen") draws red strokes 4 units wide. "drawPen", "mouse"
                // and any unknown mode use the given color.
                if (drawMode.Equals("bluePen"))
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = Colors.Blue;
                }
                else if (drawMode.Equals("redPen"))
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = Colors.Red;
                }
                else if (drawMode.Equals("writePen"))
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = Colors.Black;
                }
                else if (drawMode.Equals("drawPen"))
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = color;
                }
                else if (drawMode.Equals("mouse"))
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = color;
                    // Mouse mode also collapses this overlay window, though the passed canvas is
                    // still set up for ink.
                    this.Visibility = Visibility.Collapsed;
                }
                else
                {
                    canvas.EditingMode = InkCanvasEditingMode.Ink;
                    inkDA.Color = color;
                }
                //画笔大小
                inkDA.Width = size;
                inkDA.Height = size;
                canvas.DefaultDrawingAttributes = inkDA;
                // The custom cursor comes from the Cursor of a TextBlock stored in this window's
                // resources under "CursorGrab"; the cast throws if that resource is another type.
                canvas.Cursor = ((TextBlock)this.Resources["CursorGrab"]).Cursor;
                canvas.UseCustomCursor = true;
            }
        }
        /// <summary>
        /// 画布按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the overlay records in the owner that input came from the PC and that the
            // cursor should be shown.
            TeachMain TMain = this.Owner as TeachMain;
            TMain.PreOperateFrom = "PC";
            TMain.CursorModel = "show";
        }

        /// <summary>
        /// Sets up ink on this window's own canvas only, with no mode string, so the color and size
        /// given are always used.
        /// </summary>
        public void InitCanvas(Color color,int size)
        {
            this.inkCanvas.EditingMode = InkCanvasEditingMode.Ink;

            inkDA = new System.Windows.Ink.DrawingAttributes();
            inkDA.Color = color;
            inkDA.Width = size;
            inkDA.Height = size;
            this.inkCanvas.DefaultDrawingAttributes = inkDA;

            inkCanvas.Cursor = ((TextBlock)this.Resources["CursorGrab"]).Cursor;

            this.inkCanvas.UseCustomCursor = true;  
        }

        public void Erase(InkCanvas canvas)
        {
            // Works on this window's inkCanvas, switching to point erasing with the "CursorErase"
            // resource cursor and 30 by 30 default drawing attributes.
            this.inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;

            inkCanvas.Cursor = ((TextBlock)this.Resources["CursorErase"]).Cursor;

            this.inkCanvas.DefaultDrawingAttributes.Width = 30;
            this.inkCanvas.DefaultDrawingAttributes.Height = 30;

            this.inkCanvas.UseCustomCursor = true;  
        }
        /// <summary>
        /// 局部擦除
        /// </summary>
        public void Erase()
        {
            // Partial erase picks its target by resource type, and both targets get a 50 by 50
            // eraser with the system cursor.
            TeachMain TMain = this.Owner as TeachMain;
            if (TMain.resInfo.resExt.ToLower().Equals("pptx") || TMain.resInfo.resExt.ToLower().Equals("ppt"))
            {
                // CurrentSlide is 1-based while listCanvas is 0-based, so slide 3 maps to
                // listCanvas[2].
                InkCanvas pcanvas = TMain.pptview.listCanvas[TMain.pptview.CurrentSlide - 1];
                pcanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                pcanvas.UseCustomCursor = false;
                pcanvas.EditingModeInverted = InkCanvasEditingMode.EraseByPoint;
                pcanvas.EraserShape = new EllipseStylusShape(50, 50.0);
            }
            else
            {
                InkCanvas canvas = this.inkCanvas;
                canvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                canvas.UseCustomCursor = false;
                canvas.EditingModeInverted = InkCanvasEditingMode.EraseByPoint;
                canvas.EraserShape = new EllipseStylusShape(50.0, 50.0);
            }
        }
        /// <summary>
        /// 全部擦除
        /// </summary>
        public void EraseAll()
        {
            TeachMain TMain = this.Owner as TeachMain;
            if (TMain.resInfo.resExt.ToLower().Equals("pptx") || TMain.resInfo.resExt.ToLower().Equals("ppt"))
            {
                InkCanvas pcanvas = TMain.pptview.listCanvas[TMain.pptview.CurrentSlide - 1];
                // The target canvas is placed as the blackboard border's child before its strokes
                // are cleared. It is left in point-erase mode afterwards.
                this.border_blackboard.Child = pcanvas;
                pcanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                pcanvas.Strokes.Clear();
            }
            else
            {
                InkCanvas canvas = this.inkCanvas;
                this.border_blackboard.Child = canvas;
                canvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
                canvas.Strokes.Clear();
            }
        }

        /// <summary>
        /// Shows the slide toolbar only for ppt or pptx; for other types it leaves pptBar's
        /// visibility as it was.
        /// </summary>
        public void ToolbarVisible(string fileExt)
        {
            if (fileExt.ToLower().Equals("ppt") || fileExt.ToLower().Equals("pptx"))
            {
                pptBar.Visibility = Visibility.Visible;
            }
            if (this.IsVisible)
            {
                
            }
            else
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void ReloadCanvas()
        {
           
        }  
    }
}
