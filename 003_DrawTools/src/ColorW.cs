using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DrawTools
{
    /// <summary>
    /// 颜色选择器: a swatch of every named colour; a click sets the owner's pen colour and closes
    /// the picker.
    /// </summary>
    public class ColorW : Window
    {
        public ColorW(GeometricTools owner)
        {
            Title = "颜色";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WrapPanel panel = new WrapPanel { Width = 12 * 24, Margin = new Thickness(4) };
            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color color = (Color)property.GetValue(null, null);
                if (color.A == 0)
                {
                    continue;
                }
                Border swatch = new Border
                {
                    Width = 20,
                    Height = 20,
                    Margin = new Thickness(2),
                    Background = new SolidColorBrush(color),
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(1),
                    ToolTip = property.Name
                };
                swatch.MouseLeftButtonUp += (sender, e) =>
                {
                    owner.PanColor = color;
                    Close();
                };
                panel.Children.Add(swatch);
            }
            Content = panel;
        }
    }
}
