// Stand-in for Microsoft.Office.Interop.Excel (the COM interop of Excel, a host program that cannot be had):
// plain classes with the members the client calls. They keep the values they are given; an opened workbook is
// empty and, once the application is made visible, shows as a blank window titled like Excel's ("<file> - Excel"),
// which excel_viewer finds (OfficeHelper.GetOfficeHwnd) and embeds; Workbooks.Close and Quit shut it.
using System.IO;
using System.Windows.Forms;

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
        private bool visible;

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value) Workbooks.Show();
            }
        }

        public bool DisplayFullScreen { get; set; }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private string fileName;
        private Form window;

        internal Workbooks() { }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            fileName = Filename;
            return new Workbook();
        }

        internal void Show()
        {
            if (window != null || fileName == null) return;
            window = new Form { Text = Path.GetFileName(fileName) + " - Excel" };
            window.Show();
        }

        public void Close()
        {
            window?.Close();
        }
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
