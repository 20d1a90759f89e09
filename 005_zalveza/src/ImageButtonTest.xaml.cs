/*
 * Builds a WPF window from its XAML markup and catches any load failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace zalveza
{
    public partial class ImageButtonTest : System.Windows.Window
    {
        public ImageButtonTest()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // Only the message is shown, and the exception is swallowed, so the constructor
                // still returns a window after a failure.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
