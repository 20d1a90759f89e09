// Stands in for Wpf.Controls.TabItem of the Wpf.TabControl library (not served). Only
// TeachMain.GetSelectTabItem names it, as a return type; nothing creates one.
namespace Wpf.Controls
{
    public class TabItem : System.Windows.Controls.TabItem
    {
    }
}
