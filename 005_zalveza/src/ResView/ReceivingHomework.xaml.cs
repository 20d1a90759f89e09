/*
 * A window that can be dragged by its label, where a click without cursor movement opens a
 * preparation dialog and, if that returns true, a receiving dialog, both owned by this window's
 * owner.
 */
using ClassroomQuiz;
using System.Windows;
using System.Windows.Input;

namespace zalveza.ResView
{
    /// <summary>
    /// ReceivingHomework.xaml 的交互逻辑
    /// </summary>
    public partial class ReceivingHomework : Window
    {
        public ReceivingHomework()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Screen cursor positions taken on press and release; comparing them tells a click from a
        /// drag.
        /// </summary>
        private System.Windows.Point oldPos,newPos;
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            oldPos.X = System.Windows.Forms.Cursor.Position.X;
            oldPos.Y = System.Windows.Forms.Cursor.Position.Y;    
            this.DragMove();
        }

        private void lbl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            newPos.X = System.Windows.Forms.Cursor.Position.X;
            newPos.Y = System.Windows.Forms.Cursor.Position.Y;
            // The match must be exact, so a one-pixel move counts as a drag and opens nothing.
            if (newPos == oldPos)
            {
             PrepareReceiveHomework upload = new PrepareReceiveHomework();
             upload.Owner = this.Owner;   
             // ShowDialog returns a nullable bool, so false or null skips the receiving dialog.
             if (upload.ShowDialog() == true)
             {
                 StartReceiveHomework start = new StartReceiveHomework();
                 start.Owner = this.Owner;
                 start.ShowDialog();
                 return;
             }
               return;            
            }
        }

    }
}
