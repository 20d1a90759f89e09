using System;
using Seldalio.Campus.Protocol.Com.Obrino;
using Seldalio.Campus.Protocol.Hid;
using Seldalio.Campus.Protocol.UDP.Dalmezo;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Body;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Re;
using Seldalio.Campus.Protocol.Wes.Guog;

namespace ProtocolExample
{
    /// <summary>
    /// Builds a Dalmezo package and parses it back, then reads the answer cards of the (simulated) HID receiver,
    /// decodes them and uploads them through the upload proxy.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // the proxy DLLs and the receiver's card file lie beside the program
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Package device = new Package { Body = new BAuthentic { DeviceID = "DEV0001", Reserved = "" } };
            device.Head.Func_no.Value = "10";
            string datagram = device.LsString();
            Console.WriteLine("device sends:  " + datagram);

            Package got = new Package();
            string left;
            got.ConBody(datagram, out left);
            Console.WriteLine("server parses: func " + got.Head.Fno + ", seq " + got.Head.Seq_no.Value
                + ", device " + ((BAuthentic)got.Body).DeviceID.Trim());
            Package reply = new Package { Body = new BResult { ResultCode = "1" } };
            reply.Head.Func_no.Value = got.Head.Fno;
            reply.Head.Seq_no.Value = got.Head.Seq_no.Value;
            Console.WriteLine("server replies: " + reply.LsString());

            Console.WriteLine("receiver: " + GarrerioAPI.HID_GetDeviceNo());
            GarrerioAPI.HID_Send(StuLsData.CMD);
            string hex = GarrerioAPI.HID_GetResultString();
            Console.WriteLine("read: " + hex);
            string cards = GarrerioAPI.HID_GetTransString(hex);
            Console.WriteLine("cards: " + cards);
            GarrerioAPI.HID_Close();
            Console.WriteLine("uploaded, records stored: " + new upload().AttendanceUp(new object[] { cards }));
        }
    }
}
