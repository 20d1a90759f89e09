using System.Windows;

namespace zalveza.Activity
{
    /// <summary>
    /// Window shown after a resource upload; only named in MessageBoxX's owner checks.
    /// </summary>
    public class ResourceUploadSuccessful : Window
    {
    }
}
