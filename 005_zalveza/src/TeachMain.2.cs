/*
 * Pairs a tab with a string array and the main window, then selects that tab when its resource id
 * equals the array's second element. For a PictureViewer or TaskViewer in the tab, it focuses the
 * viewer, records it on the window and calls the viewer's zoom-in or zoom-out handler. Also
 * declares a hook callback delegate, a window size-limit struct and a mouse click delegate.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using zalveza.PublicClass;

namespace zalveza
{
    public partial class TeachMain : System.Windows.Window
    {
        #region 标签页放大
        private sealed partial class bq
        {
            public TabItem item;
            public br nf;
            internal void ZoomInTab()
            {
                // The tab's Tag must hold a ResourseInfo, and the array needs at least two
                // elements, because the id is compared with index 1.
                if ((item.Tag as ResourseInfo).resId == nf.socketInfoList[1].ToString())
                {
                    // Selecting the tab first brings it to the front before its viewer is focused
                    // and zoomed.
                    nf.teachMain.tabControl.SelectedItem = item;
                    object content = item.Content;
                    // The exact type comparison means content of a subclass of either viewer falls
                    // through and nothing is zoomed.
                    if (content.GetType() == typeof(PictureViewer))
                    {
                        PictureViewer viewer = content as PictureViewer;
                        viewer.Focus();
                        // The viewer is stored as the window's PicViewer, and the zoom is then
                        // called through that field.
                        nf.teachMain.PicViewer = viewer;
                        nf.teachMain.PicViewer.ViewTool_ZoomInClick(null, null);
                    }
                    else if (content.GetType() == typeof(TaskViewer))
                    {
                        TaskViewer task = content as TaskViewer;
                        task.Focus();
                        nf.teachMain.taskViewer = task;
                        // The handler gets null sender and arguments, so it must not depend on
                        // them.
                        task.ViewTool_ZoomInClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the string array and the owning window, which bq reads through its nf field.
        /// </summary>
        private sealed class br
        {
            public string[] socketInfoList;
            public TeachMain teachMain;
        }
        #endregion

        #region 标签页缩小
        private sealed class ZoomOutTabState
        {
            public TabItem item;
            public ZoomOutSocketState socketState;

            /// <summary>
            /// Follows the same match, select, focus and record steps as the zoom-in path, but
            /// calls the viewers' zoom-out handlers.
            /// </summary>
            internal void ZoomOutTab()
            {
                if ((item.Tag as ResourseInfo).resId == socketState.socketInfoList[1].ToString())
                {
                    socketState.teachMain.tabControl.SelectedItem = item;
                    object content = item.Content;
                    if (content.GetType() == typeof(PictureViewer))
                    {
                        PictureViewer viewer = content as PictureViewer;
                        viewer.Focus();
                        socketState.teachMain.PicViewer = viewer;
                        socketState.teachMain.PicViewer.ViewTool_ZoomOutClick(null, null);
                    }
                    else if (content.GetType() == typeof(TaskViewer))
                    {
                        TaskViewer task = content as TaskViewer;
                        task.Focus();
                        socketState.teachMain.taskViewer = task;
                        task.ViewTool_ZoomOutClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Carries the string array and window that ZoomOutTabState reads through socketState.
        /// </summary>
        private sealed class ZoomOutSocketState
        {
            public string[] socketInfoList;
            public TeachMain teachMain;
        }
        #endregion

        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        /// <summary>
        /// Field order follows the native MINMAXINFO layout, so reordering the fields would break a
        /// marshalled copy.
        /// </summary>
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        public delegate void MouseClickHandler(object sender, MouseEventArgs e);
    }
}
