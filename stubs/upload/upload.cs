// Stand-in for upload.dll, the SOAP proxy of the "Guog" upload service (attendance, device status, device warning).
// Instead of posting, each call appends "<method>\t<data>" to upload.txt in the current directory and answers
// with the number of records the store now holds.
using System.IO;

namespace Seldalio
{
    public class upload
    {
        public int AttendanceUp(string data) { return Store("AttendanceUp", data); }

        public int DeviceStatusUp(string data) { return Store("DeviceStatusUp", data); }

        public int DeviceWarningUp(string data) { return Store("DeviceWarningUp", data); }

        static int Store(string method, string data)
        {
            File.AppendAllText("upload.txt", method + "\t" + data.Replace("\n", " ") + "\n");
            return File.ReadAllLines("upload.txt").Length;
        }
    }
}
