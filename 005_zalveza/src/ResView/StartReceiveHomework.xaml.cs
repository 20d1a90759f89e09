using System;
using System.Windows;

namespace zalveza.ResView
{
    /// <summary>
    /// Receives the homework of the class that PrepareReceiveHomework identified by its submit code.
    /// </summary>
    public partial class StartReceiveHomework : Window
    {
        public StartReceiveHomework()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
