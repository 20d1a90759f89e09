/*
 * Runs the pen toolbar of a window that shows ink canvases over the screen. It switches between
 * pen, mouse and eraser modes, picks the pen color and thickness, and mirrors those choices in the
 * toolbar images. Color and thickness are stored both in this window's properties and in static
 * HandWritingClass fields, and the pen setup reads the static copy, so a setter has to run before
 * a canvas is set up again. Each color or thickness click sets its property, calls Draw, and,
 * under a connection check, sends a short code string through ConSocket. CursorModel shows or
 * hides the system cursor, and the eraser button logs a statistics call in the background before
 * passing the click on.
 */
using bbtPublic;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace zalveza
{
	/// <summary>
	/// TeachMain.xaml 的交互逻辑
	/// </summary>
	public partial class TeachMain : Window
	{
        /// <summary>
        /// Sets up one canvas for inking, then refreshes the board background and the tool icons
        /// from drawMode. The null check guards only the canvas setup, so the background and icons
        /// are updated even when canvas is null. Color and width come from the HandWritingClass
        /// statics, so they reflect the last PanColor and PenThickness setter calls. Width and
        /// Height both take the thickness, so a thickness of 8 gives an 8 by 8 tip.
        /// </summary>
        public void InitPen_2(System.Windows.Controls.InkCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.EditingMode = System.Windows.Controls.InkCanvasEditingMode.Ink;
                canvas.UseCustomCursor = true;
                // The cursor is taken from a TextBlock kept in the window resources under
                // "CursorGrab", and the cast throws if that resource is missing or of another
                // type. Because UseCustomCursor is true, the canvas keeps this cursor instead of
                // switching to its own pen cursor.
                canvas.Cursor = ((System.Windows.Controls.TextBlock)this.Resources["CursorGrab"]).Cursor;
                inkDA.Color = zalveza.PublicClass.HandWritingClass.PanColor;
                inkDA.Width = zalveza.PublicClass.HandWritingClass.PenThickness;
                inkDA.Height = zalveza.PublicClass.HandWritingClass.PenThickness;
                // inkDA is a field, so every canvas passed here gets the same DrawingAttributes
                // instance as its default.
                canvas.DefaultDrawingAttributes = inkDA;
            }

            // In mouse mode the board lets clicks through to the desktop: a wholly transparent
            // pixel of this layered window takes no input, a nearly transparent one does.
            border_blackboard.Background = drawMode.Equals("mouse") ? null : new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
            // In each branch the active tool's button gets the image whose name ends in "ax", and
            // the other buttons get the plain image. A drawMode other than these three leaves
            // every icon as it was.
            if (drawMode.Equals("drawPen"))
            {
                blackPen.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/hbax.png", UriKind.Absolute)));
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
                btnErase.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute)));
                imgJt.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute)));
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
            }
            else if (drawMode.Equals("mouse"))
            {
                blackPen.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/hb.png", UriKind.Absolute)));
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
                btnErase.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/xpc.png", UriKind.Absolute)));
                imgJt.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute)));
                // imgMouse is assigned twice in this branch. This later assignment is the one that
                // stays, so the mouse button shows its active image.
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sbax.png", UriKind.Absolute)));
            }
            else if (drawMode.Equals("erase"))
            {
                blackPen.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/hb.png", UriKind.Absolute)));
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
                btnErase.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/xpcax.png", UriKind.Absolute)));
                imgJt.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/jt.png", UriKind.Absolute)));
                imgMouse.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/shouke/sb.png", UriKind.Absolute)));
            }
        }

        /// <summary>
        /// Applies drawMode to the canvas at listCanvas[canvasIndex], so canvasIndex must be a
        /// valid index into listCanvas or the indexer throws. Any value other than "erase" or
        /// "mouse", including "drawPen", falls to the ink branch. InitPen_2 is called only from
        /// that branch, so this method does not refresh the board background or icons for eraser or
        /// mouse mode.
        /// </summary>
        public void InitDrawMode_2()
        {    //init InkCanvasEditingMode
            if (drawMode.Equals("erase"))
            {
                // Turning the custom cursor off lets the canvas show its own eraser cursor instead
                // of the grab cursor set by InitPen_2. Setting the inverted mode as well makes an
                // inverted stylus erase the same way. The 40 by 40 ellipse sets the size of the
                // area removed at each point.
                listCanvas[canvasIndex].EditingMode = System.Windows.Controls.InkCanvasEditingMode.EraseByPoint;
                listCanvas[canvasIndex].UseCustomCursor = false;
                listCanvas[canvasIndex].EditingModeInverted = System.Windows.Controls.InkCanvasEditingMode.EraseByPoint;
                listCanvas[canvasIndex].EraserShape = new System.Windows.Ink.EllipseStylusShape(40.0f, 40.0f);
            }
            else if (drawMode.Equals("mouse"))
            {
                // With EditingMode None the canvas neither collects nor erases ink, and the cursor
                // goes back to the plain arrow.
                listCanvas[canvasIndex].EditingMode = System.Windows.Controls.InkCanvasEditingMode.None;
                listCanvas[canvasIndex].Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                listCanvas[canvasIndex].EditingMode = System.Windows.Controls.InkCanvasEditingMode.Ink;
                InitPen_2(listCanvas[canvasIndex]);
            }
        }


        /// <summary>
        /// Switches to pen mode and applies it through Draw. It then opens the color popup, so a
        /// color can be picked right after choosing the pen.
        /// </summary>
        private void blackPen_Click(object sender, RoutedEventArgs e)
        {
            drawMode = "drawPen";    // 设置当前模式               
            Draw();

            pop_Color.IsOpen = true;
        }

        /// <summary>
        /// Stores the pen color, copies it to HandWritingClass.PanColor where InitPen_2 reads it,
        /// and redraws the swatches so the matching one shows its "_2" image. Colors are compared
        /// with ==, which checks all four ARGB channels, so only exact named colors match. Any
        /// other color, such as white with alpha 254, falls to the last branch, which highlights
        /// the white swatch just as White does.
        /// </summary>
        public System.Windows.Media.Color PanColor
        {
            get { return _PanColor; }
            set
            {
                _PanColor = value;
                zalveza.PublicClass.HandWritingClass.PanColor = _PanColor;
                if (_PanColor == System.Windows.Media.Colors.White)
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White_2.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow.png", UriKind.Absolute)));
                }
                else if (_PanColor == System.Windows.Media.Colors.Black)
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black_2.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow.png", UriKind.Absolute)));
                }
                else if (_PanColor == System.Windows.Media.Colors.Blue)
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue_2.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow.png", UriKind.Absolute)));
                }
                else if (_PanColor == System.Windows.Media.Colors.Red)
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red_2.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow.png", UriKind.Absolute)));
                }
                else if (_PanColor == System.Windows.Media.Colors.Yellow)
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow_2.png", UriKind.Absolute)));
                }
                else
                {
                    ELWhite.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/White_2.png", UriKind.Absolute)));
                    ELBlack.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Black.png", UriKind.Absolute)));
                    ELBlue.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Blue.png", UriKind.Absolute)));
                    ELRed.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Red.png", UriKind.Absolute)));
                    ELYellow.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/skin/color/Yellow.png", UriKind.Absolute)));
                }

                // One brush is shared by all five thickness samples, so each sample previews the
                // stroke in the chosen color.
                Brush LabelBack = new SolidColorBrush(_PanColor);
                Model_1.Background = LabelBack;
                Model_2.Background = LabelBack;
                Model_3.Background = LabelBack;
                Model_4.Background = LabelBack;
                Model_5.Background = LabelBack;
            }
        }


        // 全屏控制鼠标
        public string CursorModel
        {
            // Write-only. Dispatcher.Invoke runs the body on the window's thread, and the caller
            // waits for it to finish, including the 100 ms sleep, which blocks that thread for
            // that time. Any value other than "show" or "hide" changes no cursor but is still
            // stored in PreStart.
            set
            {
                this.Dispatcher.Invoke(new Action(()=> {
                    if (value == "show")
                    {
                        // Win32 ShowCursor keeps a display counter and shows the cursor only while
                        // that counter is zero or above. Each pass of this loop calls it twice,
                        // once in the condition and once in the body. Starting from -3, the
                        // condition returns -2, the body makes it -1, and the next condition
                        // returns 0, so the loop ends at 0. Starting from -2, it ends at 1.
                        while (ShowCursor(true) < 0)
                        {
                            ShowCursor(true);
                        }
                    }
                    else if (value == "hide")
                    {
                        // Mirror of the show loop. It lowers the counter until a call returns a
                        // negative value, so starting from 0 it ends at -1, and starting from 1 it
                        // ends at -2.
                        while (!(ShowCursor(false) < 0))
                        {
                            ShowCursor(false);
                        }
                    }
                    PreStart = value;
                    Thread.Sleep(100);
                }));
                
            }
        }


        /// <summary>
        /// Stores the thickness, copies it to HandWritingClass.PenThickness, and highlights the
        /// border around the matching sample. The values 5, 8, 11, 14 and 17 paint the first to
        /// fifth border #d2d2d2 and clear the other four. Any other value leaves all five borders
        /// as they were. Each Model label must sit directly inside a Border; otherwise the cast
        /// yields null and the assignment throws.
        /// </summary>
        public int PenThickness
        {
            get { return _PenThickness; }
            set
            {
                _PenThickness = value;
                zalveza.PublicClass.HandWritingClass.PenThickness = _PenThickness;
                Brush LabelBackNew = new SolidColorBrush(System.Windows.Media.Colors.BurlyWood);
                switch (_PenThickness)
                {
                    case 5:
                        (Model_1.Parent as Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 8:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 11:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;

                    case 14:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 17:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
                        break;
                }
            }
        }


        #region 选择画笔颜色
        /// <summary>
        /// Each swatch handler sets IsNewUpdate, stores the color, and applies it through Draw. The
        /// code string goes out only while isConnectionPad is true and both BBTPublic counters are
        /// zero. Any exception from the send is caught and dropped, so the local color change stays
        /// in effect either way. The codes are "17,0" white, "17,1" blue, "17,2" red, "17,3" black
        /// and "17,4" yellow.
        /// </summary>
        private void ELWhite_Click(object sender, RoutedEventArgs e)
        {
            IsNewUpdate = true;

            PanColor = System.Windows.Media.Colors.White;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,0";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Same flow as ELWhite_Click, with Colors.Blue and the code "17,1".
        /// </summary>
        private void ELBlue_Click(object sender, RoutedEventArgs e)
        {
            IsNewUpdate = true;

            PanColor = System.Windows.Media.Colors.Blue;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,1";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Same flow as ELWhite_Click, with Colors.Red and the code "17,2".
        /// </summary>
        private void ELRed_Click(object sender, RoutedEventArgs e)
        {
            IsNewUpdate = true;

            PanColor = System.Windows.Media.Colors.Red;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,2";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Same flow as ELWhite_Click, with Colors.Black and the code "17,3".
        /// </summary>
        private void ELBlack_Click(object sender, RoutedEventArgs e)
        {
            IsNewUpdate = true;

            PanColor = System.Windows.Media.Colors.Black;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,3";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Same flow as ELWhite_Click, with Colors.Yellow and the code "17,4".
        /// </summary>
        private void ELYellow_Click(object sender, RoutedEventArgs e)
        {
            IsNewUpdate = true;

            PanColor = System.Windows.Media.Colors.Yellow;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,4";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }
        #endregion

        #region 粗细窗口点击画笔粗细
        /// <summary>
        /// Each thickness sample handler sets PenThickness, calls Draw, and sends its code under
        /// the same condition as the color handlers, with send failures dropped the same way. The
        /// codes run from "17,5" for the first sample to "17,9" for the fifth. Unlike the color
        /// handlers, these do not set IsNewUpdate.
        /// </summary>
        private void Model_1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 5;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,5";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Second sample: thickness 8 and code "17,6".
        /// </summary>
        private void Model_2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 8;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,6";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Third sample: thickness 11 and code "17,7".
        /// </summary>
        private void Model_3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 11;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,7";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Fourth sample, with code "17,8". The PenThickness switch moves the highlight to the
        /// fourth border only when WH_MOUSE_LL equals 14. Any other value is still stored and
        /// copied to HandWritingClass, but the border highlight stays where it was.
        /// </summary>
        private void Model_4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = WH_MOUSE_LL;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,8";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Fifth sample: thickness 17 and code "17,9".
        /// </summary>
        private void Model_5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 17;
            Draw();
            if (bbtPublic.BBTPublic.SocketCout == 0 && bbtPublic.BBTPublic.SocketImgCout == 0 && isConnectionPad)
            {
                string socketConnetString = "17,9";
                try
                {
                    ConSocket.conSocket.sendSocket(socketConnetString);
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Hover highlight for the thickness borders. A border whose child label height equals the
        /// current thickness is treated as the selected one and left alone, so it keeps the gray
        /// that PenThickness gave it. Every other border turns the same gray while the mouse moves
        /// over it. The sender must be a Border whose child is a Label; otherwise a cast yields
        /// null and the handler throws.
        /// </summary>
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (((sender as System.Windows.Controls.Border).Child as System.Windows.Controls.Label).Height != zalveza.PublicClass.HandWritingClass.PenThickness)
            {
                (sender as System.Windows.Controls.Border).Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#d2d2d2"));
            }

        }

        /// <summary>
        /// On leave, unselected borders go back to transparent. The same height test keeps the
        /// selected border gray, so the highlight set by PenThickness survives hovering.
        /// </summary>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            if (((sender as System.Windows.Controls.Border).Child as System.Windows.Controls.Label).Height != zalveza.PublicClass.HandWritingClass.PenThickness)
            {
                (sender as System.Windows.Controls.Border).Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }
        #endregion



        /// <summary>
        /// 橡皮擦
        /// </summary>
        private void btn_circle_erase_click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke runs the statistics call on a thread-pool thread with no callback. The
            // click does not wait for it, and EndInvoke is never called.
            Delegate_Function_Action function_Action = new bbtPublic.Delegate_Function_Action(bbtPublic.FunctionStatistic.Function_Action);
            function_Action.BeginInvoke("SK_0029", "擦除", "1", null, null);

            // Closes the erase popup first, then passes the click to UIElement_Click with null
            // event args, so that handler receives no RoutedEventArgs along this path.
            pop_erase.IsOpen = false;
            UIElement_Click(sender, null);
        }
    }
	
}
