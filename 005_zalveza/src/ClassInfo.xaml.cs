using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// The class of an online quiz: class size, online and offline students, answered and not
    /// answered. TeachMain fills the counts from the quiz WebSocket.
    /// </summary>
    public partial class ClassInfo : Window
    {
        private TeachMain teachMain;

        /// <summary>"exam" while a quiz runs, "" otherwise.</summary>
        public string InfoShow { get; set; }

        public ClassInfo(TeachMain teachMain)
        {
            InitializeComponent();
            this.teachMain = teachMain;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
