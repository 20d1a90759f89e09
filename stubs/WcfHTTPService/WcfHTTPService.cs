// Stand-in for WcfHTTPService.dll, the proxy of the local WCF HTTP service. GetData answers a query locally:
// the records stored for one upload method in upload.txt (the upload stand-in's store), one a line.
using System.IO;
using System.Linq;

namespace Seldalio
{
    public class WcfHTTPService
    {
        public string GetData(string method)
        {
            if (!File.Exists("upload.txt")) return "";
            return string.Join("\n", File.ReadAllLines("upload.txt")
                .Where(l => l.StartsWith(method + "\t")).Select(l => l.Substring(method.Length + 1)));
        }
    }
}
