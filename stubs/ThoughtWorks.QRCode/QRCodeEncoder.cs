// Replacement for ThoughtWorks.QRCode (the QR code encoder, not served): the encoder the client
// calls, handing on to the QRCoder package.
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            ALPHA_NUMERIC,
            NUMERIC,
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        /// <summary>QRCoder picks the densest mode that fits the content, whatever is set here.</summary>
        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        /// <summary>1 to 40; 0 picks the smallest version that holds the content.</summary>
        public int QRCodeVersion { get; set; } = 7;

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>
        /// Draws content as a black-on-white QR code, QRCodeScale pixels per module, without a
        /// quiet zone around it.
        /// </summary>
        public Bitmap Encode(string content)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, ToEccLevel(QRCodeErrorCorrect), false, false,
                       QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale, Color.Black, Color.White, false);
            }
        }

        private static QRCodeGenerator.ECCLevel ToEccLevel(ERROR_CORRECTION level)
        {
            switch (level)
            {
                case ERROR_CORRECTION.L: return QRCodeGenerator.ECCLevel.L;
                case ERROR_CORRECTION.Q: return QRCodeGenerator.ECCLevel.Q;
                case ERROR_CORRECTION.H: return QRCodeGenerator.ECCLevel.H;
                default: return QRCodeGenerator.ECCLevel.M;
            }
        }
    }
}
