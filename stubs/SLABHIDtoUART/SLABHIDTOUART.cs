// Stand-in for the native HID-to-UART driver SLABHIDtoUART.dll and its SLABHIDTOUART wrapper, with the 7 calls
// GarrerioAPI makes. It simulates one answer-card receiver (VID 10C4, PID EA80, serial SIM-RECEIVER-01).
// On the poll command (0A FF 02 9A + check byte) it answers with the cards of a text file beside the program,
// named by the environment variable SLABHIDTOUART_CARDS (default cards.txt; none: no cards), one card a line:
//   <card code, 8 hex digits> <topic type, 2 hex digits> <answer 1> ... <answer 10>
// an answer being letters of "ABCDEF×√" ("AC", "√") or "-" for none. Frames: head 0A, address FF, 2-byte length of
// what follows, status 61, card count, then per card: code 4 bytes, topic type 1, ten answer bit masks; 4 cards a frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Seldalio.Common.Tool
{
    public static class SLABHIDTOUART
    {
        const int SUCCESS = 0x00, DEVICE_NOT_FOUND = 0x01, INVALID_HANDLE = 0x02, READ_TIMED_OUT = 0x12;
        const ushort VID = 0x10C4, PID = 0xEA80;
        const string Serial = "SIM-RECEIVER-01";
        const string Marks = "ABCDEF×√";
        static readonly IntPtr Handle = new IntPtr(1);
        static bool opened;
        static readonly Queue<byte> pending = new Queue<byte>();

        public static int HidUart_GetNumDevices(ref uint n, ushort vid, ushort pid)
        {
            n = vid == VID && pid == PID ? 1u : 0u;
            return SUCCESS;
        }

        public static int HidUart_GetString(uint devNum, ushort vid, ushort pid, StringBuilder s, uint opt)
        {
            if (devNum != 0 || vid != VID || pid != PID) return DEVICE_NOT_FOUND;
            s.Clear().Append(Serial);
            return SUCCESS;
        }

        public static int HidUart_GetOpenedString(IntPtr dev, StringBuilder s, uint opt)
        {
            if (!opened || dev != Handle) return INVALID_HANDLE;
            s.Clear().Append(Serial);
            return SUCCESS;
        }

        public static int HidUart_Open(ref IntPtr dev, uint devNum, ushort vid, ushort pid)
        {
            if (devNum != 0 || vid != VID || pid != PID) return DEVICE_NOT_FOUND;
            dev = Handle;
            opened = true;
            pending.Clear();
            return SUCCESS;
        }

        public static int HidUart_Close(IntPtr dev)
        {
            if (!opened || dev != Handle) return INVALID_HANDLE;
            opened = false;
            return SUCCESS;
        }

        public static int HidUart_Read(IntPtr dev, byte[] buf, uint toRead, ref uint read)
        {
            if (!opened || dev != Handle) return INVALID_HANDLE;
            read = 0;
            while (read < toRead && pending.Count > 0) buf[read++] = pending.Dequeue();
            return read == toRead ? SUCCESS : READ_TIMED_OUT;
        }

        public static int HidUart_Write(IntPtr dev, byte[] buf, uint toWrite, ref uint written)
        {
            if (!opened || dev != Handle) return INVALID_HANDLE;
            written = toWrite;
            int sum = 0;
            for (int i = 0; i < toWrite; i++) sum += buf[i];
            // the poll command, its check byte making the byte sum 0 (mod 256)
            if (toWrite == 5 && buf[0] == 0x0A && buf[3] == 0x9A && (sum & 0xFF) == 0) Answer();
            return SUCCESS;
        }

        static void Answer()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                Environment.GetEnvironmentVariable("SLABHIDTOUART_CARDS") ?? "cards.txt");
            List<byte[]> cards = new List<byte[]>();
            // no file: a receiver with no cards yet
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                uint code;
                byte type;
                // a line that is not a card is passed over
                if (f.Length < 2 || f[0].Length != 8 || !uint.TryParse(f[0], NumberStyles.HexNumber, null, out code)
                    || f[1].Length != 2 || !byte.TryParse(f[1], NumberStyles.HexNumber, null, out type)) continue;
                byte[] card = new byte[15];
                for (int i = 0; i < 4; i++) card[i] = Convert.ToByte(f[0].Substring(i * 2, 2), 16);
                card[4] = type;
                for (int q = 0; q < 10 && q + 2 < f.Length; q++)
                    foreach (char c in f[q + 2])
                        if (c != '-') card[5 + q] |= (byte)(1 << Marks.IndexOf(char.ToUpper(c)));
                cards.Add(card);
            }
            for (int k = 0; k < cards.Count; k += 4)
            {
                int n = Math.Min(4, cards.Count - k), len = 2 + n * 15;
                pending.Enqueue(0x0A); pending.Enqueue(0xFF);
                pending.Enqueue((byte)(len >> 8)); pending.Enqueue((byte)len);
                pending.Enqueue(0x61); pending.Enqueue((byte)n);
                for (int j = k; j < k + n; j++) foreach (byte b in cards[j]) pending.Enqueue(b);
            }
        }
    }
}
