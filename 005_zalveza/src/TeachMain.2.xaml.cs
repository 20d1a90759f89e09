/*
 * Switches the teaching window between opened resource tabs and its own whiteboard, and hands
 * control back to the lesson-preparation window. On each tab change, tabControl_SelectionChanged
 * finds the selected viewer by its exact runtime type. It shows that viewer's tool layer and
 * points the shared pen, the inkCanv field and the three stroke handlers at that viewer's ink
 * canvas, then hides the tool layers of every other tab. btnSwitchLb_Click hides the current
 * viewer's tools and moves inkCanv back to the whiteboard page listCanvas[canvasIndex].
 * TransToBeike_Click releases every open tab, resets the whiteboard to one blank page and hides
 * this window. Both the tab change and the whiteboard switch may send a short text message over
 * ConSocket when a pad is connected and the BBTPublic socket counters are both zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zalveza.ResView;
using bbtPublic;

namespace zalveza
{
    /// <summary>
    /// TeachMain.xaml 的交互逻辑
    /// </summary>
    public partial class TeachMain : Window
    {
        /// <summary>
        /// 判断切换窗体状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Holds the message for the connected pad. Only some viewer branches below fill it, as
            // "5," followed by the selected resource's resId.
            string s = "";
            // While BBTPublic.ISrefresh is set, selection changes are ignored completely. The pen,
            // the tool layers and inkCanv then keep whatever state they had before.
            if (BBTPublic.ISrefresh) return;

            // ppt_ym is closed and cleared on every real selection change, so no tab ever inherits
            // the previous tab's instance. It also makes the null check in btnSwitchLb_Click skip
            // it until getYM runs again for a slide tab.
            if (ppt_ym != null)
            {
                ppt_ym.Close();
                ppt_ym = null;
            }

            // With no tabs left, only recvHomework is made visible. The pen and inkCanv are left
            // untouched in that case.
            if (tabControl.Items.Count < 1)
            {
                recvHomework.Visibility = Visibility.Visible;
            }
            else
            {
                //banshuhui  自由画笔
                drawMode = "drawPen";
                InitPen_2(listCanvas[canvasIndex]);
                TabItem ti = tabControl.SelectedItem as TabItem;
                // Walks every tab rather than only the selected one. The selected tab gets its
                // tools shown and becomes the ink target, and each other tab has its tools hidden,
                // so only one tool layer is visible at a time.
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    // Assumes every item in tabControl is a TabItem with non-null Content. A
                    // different item type or empty content would throw here or at the GetType
                    // calls below.
                    Object objv = (tabControl.Items[i] as TabItem).Content;
                    // Reference comparison with SelectedItem, so exactly one tab takes the
                    // "selected" branch per pass.
                    if (((tabControl.Items[i] as TabItem) == ti))
                    {
                        // resInfo is updated from the tab's Tag before any type test. Even a tab
                        // whose content matches none of the branches below changes the current
                        // resource.
                        resInfo = ti.Tag as PublicClass.ResourseInfo;
                        // The tests compare exact runtime types with GetType(), so a subclass of
                        // one of these viewers matches no branch. The second condition skips a
                        // viewer whose host control or canvas has not been created yet.
                        if (objv.GetType() == (typeof(ppt_viewer)) && ((objv as ppt_viewer).dsoFramer != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;//课件
                            ppt_viewer tmp_ppt = (objv as ppt_viewer);
                            // Focuses the viewer and activates its document host before the ink
                            // layer is prepared on top of it.
                            tmp_ppt.Focus();
                            tmp_ppt.dsoFramer.Activate();
                            tmp_ppt.toolLayer.Visibility = Visibility.Visible;
                            tmp_ppt.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_ppt.ViewTool_Right.Visibility = Visibility.Visible;

                            // CurrentSlide is 1-based and listCanvas is 0-based. For example, on
                            // slide 3 the canvas used is listCanvas[2]. CurrentSlide must be at
                            // least 1 and no larger than the canvas count, or the index throws.
                            InkCanvas canvas = tmp_ppt.listCanvas[tmp_ppt.CurrentSlide - 1];
                            tmp_ppt.toolLayer.InitCanvas(canvas, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            // pptview records the active slide viewer for the rest of the window.
                            // The refresh handler is then invoked directly with null sender and
                            // args, so it must not depend on either argument.
                            pptview = tmp_ppt;
                            pptview.ViewTool_RefreshClick(null, null);
                            getYM();
                            // A click on the slide show may turn the page: the hook keeps the counter right.
                            StartMouse();
                            // From here the window-level inkCanv field points at the current
                            // slide's canvas, so the stroke handlers act on that slide.
                            this.inkCanv = canvas;
                            // Each "-=" with a newly built delegate removes an existing
                            // subscription to the same handler method, and the "+=" that follows
                            // adds one back. Selecting the same tab three times therefore still
                            // leaves one handler per event. Without the removals, every
                            // reselection would add another and each stroke would be processed
                            // again per extra copy.
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(word_viewer)) && ((objv as word_viewer).inkCanvas != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;//文档
                            word_viewer tmp_word = (objv as word_viewer);
                            tmp_word.dsoFramer.Activate();
                            tmp_word.toolLayer.Visibility = Visibility.Visible;
                            tmp_word.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_word.ViewTool_Right.Visibility = Visibility.Visible;

                            // This local inkCanv hides the field of the same name inside the
                            // block, which is why the field is assigned through this.inkCanv.
                            InkCanvas inkCanv = tmp_word.inkCanvas;
                            tmp_word.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            wordview = tmp_word;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(excel_viewer)) && ((objv as excel_viewer).inkCanvas != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;
                            excel_viewer tmp_excel = (objv as excel_viewer);
                            tmp_excel.toolLayer.Visibility = Visibility.Visible;
                            tmp_excel.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_excel.ViewTool_Right.Visibility = Visibility.Visible;
                            InkCanvas inkCanv = tmp_excel.inkCanvas;
                            tmp_excel.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            excelviewer = tmp_excel;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(PictureViewer)) && ((objv as PictureViewer).inkCanvas != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;
                            PictureViewer tmp_PictureViewer = (objv as PictureViewer);
                            tmp_PictureViewer.toolLayer.Visibility = Visibility.Visible;
                            tmp_PictureViewer.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_PictureViewer.ViewTool_Right.Visibility = Visibility.Visible;

                            InkCanvas inkCanv = tmp_PictureViewer.inkCanvas;
                            tmp_PictureViewer.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            PicViewer = tmp_PictureViewer;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(TaskViewer)) && ((objv as TaskViewer).inkCanvas != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;
                            TaskViewer tmp_TaskViewer = (objv as TaskViewer);
                            tmp_TaskViewer.toolLayer.Visibility = Visibility.Visible;
                            tmp_TaskViewer.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_TaskViewer.ViewTool_Right.Visibility = Visibility.Visible;

                            InkCanvas inkCanv = tmp_TaskViewer.inkCanvas;
                            drawMode = "drawPen";
                            InitPen_2(inkCanv);
                            tmp_TaskViewer.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            taskViewer = tmp_TaskViewer;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(AnswerViewer)) && ((objv as AnswerViewer).toolLayer != null))
                        {
                            // This branch leaves s unchanged, so it does not fill in a "5,"
                            // resource message.
                            AnswerViewer tmp_AnswerViewer = (objv as AnswerViewer);
                            tmp_AnswerViewer.toolLayer.Visibility = Visibility.Visible;
                            tmp_AnswerViewer.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_AnswerViewer.ViewTool_Right.Visibility = Visibility.Visible;

                            InkCanvas inkCanv = tmp_AnswerViewer.listCanvas[tmp_AnswerViewer.selectIndex];
                            drawMode = "drawPen";
                            InitPen_2(inkCanv);
                            tmp_AnswerViewer.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            answerViewer = tmp_AnswerViewer;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(flash_viewer)) && ((objv as flash_viewer).inkCanvas != null))
                        {
                            s = "5," + (ti.Tag as PublicClass.ResourseInfo).resId;
                            flash_viewer tmp_flash = (objv as flash_viewer);
                            tmp_flash.toolLayer.Visibility = Visibility.Visible;
                            tmp_flash.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_flash.ViewTool_Right.Visibility = Visibility.Visible;
                            InkCanvas inkCanv = tmp_flash.inkCanvas;
                            tmp_flash.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            flashview = tmp_flash;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(SKVideoPlay)) && ((objv as SKVideoPlay).inkCanvas != null))
                        {
                            SKVideoPlay tmp_videoPlay = (objv as SKVideoPlay);
                            tmp_videoPlay.toolLayer.Visibility = Visibility.Visible;
                            tmp_videoPlay.ViewTool_Left.Visibility = Visibility.Visible;
                            tmp_videoPlay.ViewTool_Right.Visibility = Visibility.Visible;
                            InkCanvas inkCanv = tmp_videoPlay.inkCanvas;
                            tmp_videoPlay.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            VideoPlay = tmp_videoPlay;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        else if ((objv.GetType() == typeof(kthd.ObjectiveResult)) && ((objv as kthd.ObjectiveResult).inkCanvas != null))
                        {
                            // The local is named tmp_videoPlay although it holds a
                            // kthd.ObjectiveResult.
                            kthd.ObjectiveResult tmp_videoPlay = (objv as kthd.ObjectiveResult);
                            tmp_videoPlay.toolLayer.Visibility = Visibility.Visible;
                            InkCanvas inkCanv = tmp_videoPlay.inkCanvas;
                            tmp_videoPlay.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            drawMode = "drawPen";
                            InitPen_2(inkCanv);
                            objectiveResult = tmp_videoPlay;
                            this.inkCanv = inkCanv;
                            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
                            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
                            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
                            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);
                        }
                        // The message goes out only when both BBTPublic socket counters are zero
                        // and a pad is connected. Any exception from sendSocket is swallowed, so a
                        // failed send never interrupts the tab switch.
                        if (BBTPublic.SocketCout == 0 && BBTPublic.SocketImgCout == 0)
                        {
                            if (isConnectionPad)
                            {
                                try
                                {
                                    ConSocket.conSocket.sendSocket(s);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-selected tabs get their tool layer and side tools hidden. Their
                        // canvas is still re-initialised with the shared color, thickness and
                        // "drawPen" mode, so reselecting the tab later starts from the same pen
                        // state.
                        if ((objv.GetType() == (typeof(ppt_viewer))) && ((objv as ppt_viewer).dsoFramer != null))
                        {

                            ppt_viewer tmp_viewer1 = (objv as ppt_viewer);
                            // Only the slide branch checks toolLayer for null before hiding. The
                            // other branches assume that a non-null canvas implies a tool layer.
                            if (tmp_viewer1.toolLayer != null)
                            {
                                tmp_viewer1.toolLayer.Visibility = Visibility.Hidden;
                                tmp_viewer1.ViewTool_Left.Visibility = Visibility.Hidden;
                                tmp_viewer1.ViewTool_Right.Visibility = Visibility.Hidden;
                                // Same 1-based to 0-based slide mapping as in the selected branch.
                                // For example, CurrentSlide 1 maps to listCanvas[0].
                                InkCanvas canvas = tmp_viewer1.listCanvas[tmp_viewer1.CurrentSlide - 1];
                                tmp_viewer1.toolLayer.InitCanvas(canvas, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                            }
                        }
                        else if ((objv.GetType() == typeof(word_viewer)) && ((objv as word_viewer).inkCanvas != null))
                        {
                            word_viewer tmp_viewer2 = (objv as word_viewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");

                        }
                        else if ((objv.GetType() == typeof(excel_viewer)) && ((objv as excel_viewer).inkCanvas != null))
                        {
                            excel_viewer tmp_viewer2 = (objv as excel_viewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            tmp_viewer2.toolLayer.InitCanvas(tmp_viewer2.inkCanvas, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                        else if ((objv.GetType() == typeof(PictureViewer)) && ((objv as PictureViewer).inkCanvas != null))
                        {
                            PictureViewer tmp_viewer2 = (objv as PictureViewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");

                        }
                        else if ((objv.GetType() == typeof(TaskViewer)) && ((objv as TaskViewer).inkCanvas != null))
                        {
                            TaskViewer tmp_viewer2 = (objv as TaskViewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                        else if ((objv.GetType() == typeof(AnswerViewer)) && ((objv as AnswerViewer).listCanvas != null))
                        {
                            AnswerViewer tmp_viewer2 = (objv as AnswerViewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.listCanvas[tmp_viewer2.selectIndex];
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                        else if ((objv.GetType() == typeof(flash_viewer)) && ((objv as flash_viewer).inkCanvas != null))
                        {
                            flash_viewer tmp_viewer2 = (objv as flash_viewer);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                        else if ((objv.GetType() == typeof(SKVideoPlay)) && ((objv as SKVideoPlay).inkCanvas != null))
                        {
                            SKVideoPlay tmp_viewer2 = (objv as SKVideoPlay);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                            tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                        else if ((objv.GetType() == typeof(kthd.ObjectiveResult)) && ((objv as kthd.ObjectiveResult).inkCanvas != null))
                        {
                            kthd.ObjectiveResult tmp_viewer2 = (objv as kthd.ObjectiveResult);
                            tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                            InkCanvas inkCanv = tmp_viewer2.inkCanvas;
                            tmp_viewer2.toolLayer.InitCanvas(inkCanv, PublicClass.HandWritingClass.PanColor, PublicClass.HandWritingClass.PenThickness, "drawPen");
                        }
                    }
                }

            }

        }

        public Object GetCurrentItem()
        {
            return null;
        }

        public Wpf.Controls.TabItem GetSelectTabItem()
        {
            return null;
        }

        /// <summary>
        /// 切换到电子白板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransToBeike_Click(object sender, RoutedEventArgs e)
        {
            // These three fields are reset before the login check, so they change even if the user
            // cancels the login below.
            quizWindow = null;
            PreOperateFrom = "PC";
            CursorModel = "show";
            //为登录界面
            if (!BBTPublic.IsLogin)
            {
                // The login dialog is modal, so execution waits here until it closes.
                // BBTPublic.IsLogin is then read again to see whether the login succeeded.
                login = new Login();
                login.ShowDialog();
                if (!BBTPublic.IsLogin)
                {
                    // If the user is still not logged in, the method returns before the mouse hook
                    // is stopped and before any tab is released, so this window stays as it was.
                    return;
                }
                else
                {
                    // After a successful login, the button text and the welcome label are updated
                    // in place. The user name also becomes the label's tooltip.
                    loginButton.Content = "退出";
                    lblUserInfo.Visibility = System.Windows.Visibility.Visible;
                    lblUserInfo.Text = "欢迎您，" + LoginInfo.UserName;
                    lblUserInfo.ToolTip = LoginInfo.UserName;
                }
            }
            //停止监听
            if (hMouseHook != 0)
            {
                // A nonzero hMouseHook means the hook started for slide tabs is still installed.
                // It is removed before this window is hidden.
                mouseHookStop();
            }
            //待客户端激活的情况下，激活客户端
            if (this.Tag != null)
            {
                // Tag holds an existing BeikeMain, which is refreshed and shown again instead of
                // being rebuilt. Only when Tag is null is a new BeikeMain created, receiving this
                // window and quizWindow, which was set to null above.
                BeikeMain tmp_beikeWin = this.Tag as BeikeMain;
                //刷新教案
                tmp_beikeWin.shuaxing();
                tmp_beikeWin.Show();
            }
            else
            {
                //初始化主界面
                BeikeMain teach = new BeikeMain(this, quizWindow);
                teach.Show();
            }
            // Each tab's Tag must be a PublicClass.ResourseInfo with a non-null resExt, or this
            // loop throws. The extension test ignores case, so "PPTX" and "pptx" both match.
            foreach (TabItem tab in tabControl.Items)
            {
                // Slide extensions clear BBTPublic.IsOpenWPS, document extensions clear
                // IsOpenWord, and spreadsheet extensions clear IsOpenExcel. Each flag is written
                // only when it is currently set.
                if ((tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "ppt" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "pptx" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "dps")
                {
                    if (BBTPublic.IsOpenWPS)
                    {
                        BBTPublic.IsOpenWPS = false;
                    }

                }
                if ((tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "doc" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "docx" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "wps")
                {
                    if (BBTPublic.IsOpenWord)
                    {
                        BBTPublic.IsOpenWord = false;
                    }
                }
                if ((tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "xls" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "xlsx" || (tab.Tag as PublicClass.ResourseInfo).resExt.ToLower().ToString() == "et")
                {
                    if (BBTPublic.IsOpenExcel)
                    {
                        BBTPublic.IsOpenExcel = false;
                    }
                }
                // When ReleaseOpenedRes reports false for a tab, the method returns at once. Later
                // tabs are not visited, no tab is cleared, and this window stays visible, although
                // the other window has already been shown.
                if (!ReleaseOpenedRes(tab))
                {
                    return;
                }
            }

            // Tabs and resOpenList are cleared together, and the resource controls are hidden,
            // only if either still holds something.
            if (tabControl.Items.Count > 0 || resOpenList.Count > 0)
            {
                tabControl.Items.Clear();
                resOpenList.Clear();
                //界面开关控件隐藏掉
                border_res.Visibility = System.Windows.Visibility.Hidden;
                btnSwitchKj.Visibility = System.Windows.Visibility.Hidden;
                btnSwitchLb.Visibility = System.Windows.Visibility.Hidden;
                // DrawBg is also set to 0 in btnSwitchLb_Click before drawing on the whiteboard.
                DrawBg = 0;
            }
            drawMode = "drawPen";
            //清除画笔颜色
            PanColor = Colors.White;
            //清除白板画的线
            border_blackboard.Child = null;
            listCanvas.Clear();
            canvasIndex = 0;
            AddCavas();
            //清除画笔尺寸
            PenThickness = 5;
            IsNewUpdate = false;
            InitPen_2(listCanvas[0]);
            // The page counter restarts at "1/1" to match the single canvas now in listCanvas.
            // That canvas becomes both the border's child and the ink target.
            topPageInfo.lblPageInfo.Text = "1/1";
            border_blackboard.Child = listCanvas[0];
            inkCanv = listCanvas[0];
            // The window is minimised and then hidden, so it leaves the taskbar while BeikeMain is
            // in front.
            this.WindowState = WindowState.Minimized;
            this.Hide();
            BBTPublic.SaveTeachLongTime();

            //课件来自个性化班级需清除
            PersonalityClass.ClassID = "";
            PersonalityClass.ClassName = "";
        }

        /// <summary>
        /// 资源菜单打开时，转到白板模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSwitchLb_Click(object sender, RoutedEventArgs e)
        {
            // Whiteboard mode always drops DrawBg to 0 and returns to the free pen. The white
            // color is reapplied only when IsNewUpdate is false, so a pen change flagged by
            // IsNewUpdate survives the switch.
            DrawBg = 0;
            drawMode = "drawPen";
            if (!IsNewUpdate)
            {
                PanColor = Colors.White;
            }
            InitPen_2(listCanvas[canvasIndex]);
            // The editing mode is set to Ink explicitly, in addition to the pen setup by
            // InitPen_2.
            listCanvas[canvasIndex].EditingMode = InkCanvasEditingMode.Ink;
            // The visibility changes run first inside the try block. If no tab is selected,
            // SelectedContent is null and GetType throws; the empty catch then skips only the
            // viewer-specific hiding, and execution continues at the button swap below.
            try
            {
                recvHomework.Visibility = Visibility.Visible;
                border_res.Visibility = Visibility.Hidden;
                ViewTool_Left.Visibility = Visibility.Visible;
                ViewTool_Right.Visibility = Visibility.Visible;
                Object objv = tabControl.SelectedContent;

                if (objv.GetType() == (typeof(ppt_viewer)))
                {
                    ppt_viewer tmp_viewer1 = (tabControl.SelectedContent as ppt_viewer);
                    tmp_viewer1.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer1.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer1.ViewTool_Right.Visibility = Visibility.Hidden;

                    // ppt_ym is hidden rather than closed here. It is closed only when the
                    // selected tab changes.
                    if (tabControl.Items.Count > 0 && (ppt_ym != null))
                    {
                        ppt_ym.Hide();
                    }
                }
                else if (objv.GetType() == (typeof(word_viewer)))
                {
                    word_viewer tmp_viewer2 = (tabControl.SelectedContent as word_viewer);
                    tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(excel_viewer)))
                {
                    excel_viewer tmp_excel = (tabControl.SelectedContent as excel_viewer);
                    tmp_excel.toolLayer.Visibility = Visibility.Hidden;
                    tmp_excel.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_excel.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(PictureViewer)))
                {
                    PictureViewer tmp_viewer3 = (tabControl.SelectedContent as PictureViewer);
                    tmp_viewer3.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer3.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer3.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(TaskViewer)))
                {
                    TaskViewer tmp_viewer3 = (tabControl.SelectedContent as TaskViewer);
                    tmp_viewer3.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer3.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer3.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(flash_viewer)))
                {
                    flash_viewer tmp_viewer2 = (tabControl.SelectedContent as flash_viewer);
                    tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(AnswerViewer)))
                {
                    AnswerViewer tmp_viewer2 = (tabControl.SelectedContent as AnswerViewer);
                    tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(SKVideoPlay)))
                {
                    SKVideoPlay tmp_viewer2 = (tabControl.SelectedContent as SKVideoPlay);
                    tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Left.Visibility = Visibility.Hidden;
                    tmp_viewer2.ViewTool_Right.Visibility = Visibility.Hidden;
                }
                else if (objv.GetType() == (typeof(kthd.ObjectiveResult)))
                {
                    kthd.ObjectiveResult tmp_viewer2 = (tabControl.SelectedContent as kthd.ObjectiveResult);
                    tmp_viewer2.toolLayer.Visibility = Visibility.Hidden;
                }
            }
            catch
            { }
            // The two switch buttons trade places, so only the one leading back to the resource
            // view stays visible.
            btnSwitchLb.Visibility = Visibility.Hidden;
            btnSwitchKj.Visibility = Visibility.Visible;

            // inkCanv is pointed back at the current whiteboard page. The same remove-then-add
            // sequence as in the tab handler keeps exactly one subscription per stroke event on
            // that page.
            inkCanv = listCanvas[canvasIndex];
            inkCanv.StrokeCollected -= new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
            inkCanv.StrokeErasing -= new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
            inkCanv.StrokeErased -= new RoutedEventHandler(inkCanv_StrokeErased);
            inkCanv.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(inkCanv_StrokeCollected);
            inkCanv.StrokeErasing += new InkCanvasStrokeErasingEventHandler(inkCanv_StrokeErasing);
            inkCanv.StrokeErased += new RoutedEventHandler(inkCanv_StrokeErased);

            if (BBTPublic.SocketCout == 0 && BBTPublic.SocketImgCout == 0)
            {
                if (isConnectionPad)
                {
                    // "10," is sent when entering whiteboard mode, in contrast to the "5,"
                    // resource message sent on tab selection. It uses the same counter and
                    // connection conditions, and send errors are again ignored.
                    string s = "10,";
                    try
                    {
                        ConSocket.conSocket.sendSocket(s);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
