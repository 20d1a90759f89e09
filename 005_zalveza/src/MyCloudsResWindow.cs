using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Window of the user's cloud resources; only named in MessageBoxX's owner checks.
    /// </summary>
    public class MyCloudsResWindow : Window
    {
    }
}
