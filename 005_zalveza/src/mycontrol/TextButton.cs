using System.Windows.Controls;

namespace zalveza.mycontrol
{
    /// <summary>Text button (ImageButtonTest).</summary>
    public class TextButton : Button
    {
    }
}
