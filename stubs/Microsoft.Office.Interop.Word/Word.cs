// Stand-in for Microsoft.Office.Interop.Word (the COM interop of Word, a host program that cannot be had):
// plain classes with the members the client calls. They keep the values they are given and show nothing;
// an opened document is empty.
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
        public bool Visible { get; set; }

        public void Activate() { }

        public void Close() { }

        public void Dispose() { }
    }

    public class Documents
    {
        internal Documents() { }

        public Document Open(object FileName, object ConfirmConversions, object ReadOnly)
        {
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
