using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace zalveza.PublicPage
{
    /// <summary>
    /// StartAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class StartAnimation : Window
    {
        /// <summary>
        /// The splash at start: fades in and out, then closes itself.
        /// </summary>
        public StartAnimation()
        {
            InitializeComponent();
            DoubleAnimation fade = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(1.5));
            fade.AutoReverse = true;
            fade.Completed += (s, e) => Close();
            Loaded += (s, e) => BeginAnimation(OpacityProperty, fade);
        }
    }
}
