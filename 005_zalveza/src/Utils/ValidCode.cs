/*
 * Generates a random verification code from a reduced alphabet and renders it as a noisy PNG
 * picture. The constructor draws the characters once into CheckCode. CreateCheckCodeImage can then
 * be called any number of times, and each call redraws that same text with new noise lines,
 * colours and offsets. Both use one shared static Random, which is locked around each use.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace zalveza.Utils
{
    /// <summary>Verification code of the login window: a random code and its picture.</summary>
    public class ValidCode
    {
        public enum CodeType
        {
            NormalCode
        }

        private int length;

        /// <summary>Letters and digits of the code; upper case, look-alikes (0/O, 1/I) left out.</summary>
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private static readonly Random random = new Random();

        public ValidCode(int length, CodeType codeType)
        {
            this.length = length;
            char[] code = new char[length];
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code[i] = Chars[random.Next(Chars.Length)];
                }
            }
            CheckCode = new string(code);
        }

        /// <summary>The code the user has to type.</summary>
        public string CheckCode { get; private set; }

        /// <summary>Picture of the code (an image file in a stream).</summary>
        public Stream CreateCheckCodeImage()
        {
            // Each character gets a 20-pixel slot plus a 10-pixel margin, so a 4-character code
            // makes a 90 by 32 bitmap.
            using (Bitmap bitmap = new Bitmap(length * 20 + 10, 32))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font("Arial", 16, FontStyle.Bold))
            {
                g.Clear(Color.White);
                lock (random)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        g.DrawLine(Pens.Silver, random.Next(bitmap.Width), random.Next(bitmap.Height), random.Next(bitmap.Width), random.Next(bitmap.Height));
                    }
                    for (int i = 0; i < CheckCode.Length; i++)
                    {
                        // Keeping each colour channel below 150 keeps the letters dark enough to
                        // read on the white background.
                        using (Brush brush = new SolidBrush(Color.FromArgb(random.Next(150), random.Next(150), random.Next(150))))
                        {
                            g.DrawString(CheckCode[i].ToString(), font, brush, 5 + i * 20, random.Next(4));
                        }
                    }
                }
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Png);
                // Rewinds the stream so the caller reads the PNG from its start; the caller owns
                // the stream and must dispose it.
                ms.Position = 0;
                return ms;
            }
        }
    }
}
