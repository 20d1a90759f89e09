using System.IO;

namespace DrawTools.Properties
{
    /// <summary>
    /// The cursor files embedded beside this class, as bytes.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] Pen { get { return Read("Pen"); } }
        internal static byte[] Line { get { return Read("Line"); } }
        internal static byte[] Rectangle { get { return Read("Rectangle"); } }

        private static byte[] Read(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("DrawTools.Properties." + name + ".cur"))
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
