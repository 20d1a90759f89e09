// Stand-in for Microsoft.Office.Interop.Word (the COM interop of Word, a host program that cannot be had):
// plain classes with the members the client calls. They keep the values they are given; an opened document is
// empty and, once the application is made visible, shows as a blank window titled like Word's ("<file> - Word"),
// which word_viewer finds (OfficeHelper.GetOfficeHwnd) and embeds; Close shuts it.
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application()
        {
            Documents = new Documents();
            ActiveWindow = new Window();
        }

        public Documents Documents { get; private set; }
        public Window ActiveWindow { get; private set; }
        private bool visible;
        private Form window;

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value && window == null && Documents.FileName != null)
                {
                    window = new Form { Text = Path.GetFileName(Documents.FileName) + " - Word" };
                    window.Show();
                }
            }
        }

        public void Activate() { }

        public void Close()
        {
            window?.Close();
        }

        public void Dispose() { }
    }

    public class Documents
    {
        internal Documents() { }

        internal string FileName { get; private set; }

        public Document Open(object FileName, object ConfirmConversions, object ReadOnly)
        {
            this.FileName = (string)FileName;
            return new Document();
        }
    }

    public class Document
    {
    }

    public class Window
    {
        internal Window() { View = new View(); }

        public View View { get; private set; }

        public void LargeScroll(object Down, object Up, object ToRight, object ToLeft) { }
    }

    public class View
    {
        internal View() { Zoom = new Zoom(); }

        public Zoom Zoom { get; private set; }
    }

    public class Zoom
    {
        internal Zoom() { Percentage = 100; }

        public int Percentage { get; set; }
    }
}
