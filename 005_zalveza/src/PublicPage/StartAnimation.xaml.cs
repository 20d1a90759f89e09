using System.Windows;

namespace zalveza.PublicPage
{
    /// <summary>
    /// StartAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class StartAnimation : Window
    {
        /// <summary>
        /// This window has no code of its own, and its XAML holds an empty grid.
        /// </summary>
        public StartAnimation()
        {
            InitializeComponent();
        }
    }
}
