using System.Windows.Controls;

namespace zalveza.mycontrol
{
    /// <summary>Image button of the resource and package lists (delete, download, share, close).</summary>
    public class ImageButton : Button
    {
    }
}
