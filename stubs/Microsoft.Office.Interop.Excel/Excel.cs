// Stand-in for Microsoft.Office.Interop.Excel (the COM interop of Excel, a host program that cannot be had):
// plain classes with the members the client calls. They keep the values they are given and show nothing;
// an opened workbook is empty.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
            ActiveWindow = new Window();
        }

        public Workbooks Workbooks { get; private set; }
        public Window ActiveWindow { get; private set; }
        public bool Visible { get; set; }
        public bool DisplayFullScreen { get; set; }

        public void Quit() { }
    }

    public class Workbooks
    {
        internal Workbooks() { }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return new Workbook();
        }

        public void Close() { }
    }

    public class Workbook
    {
        internal Workbook() { }
    }

    public class Window
    {
        internal Window()
        {
            Zoom = 100;
        }

        public double Zoom { get; set; }

        public void ActivatePrevious() { }

        public void SmallScroll(object Down, object Up, object ToRight, object ToLeft) { }
    }
}
