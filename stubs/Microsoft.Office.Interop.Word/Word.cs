// Stand-in for Microsoft.Office.Interop.Word (the COM interop of Word, a host program that cannot be had):
// plain classes with the members the client calls. They show nothing.
namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public void Activate() { }

        public void Close() { }

        public void Dispose() { }
    }

    public class Document
    {
    }
}
