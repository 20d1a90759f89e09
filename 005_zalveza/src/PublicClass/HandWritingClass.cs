using System.Windows.Media;

namespace zalveza.PublicClass
{
    /// <summary>
    /// The pen shared by the board and every viewer's ink layer. TeachMain's PanColor and
    /// PenThickness properties copy their values here; the viewers read them when they set up
    /// their canvases.
    /// </summary>
    public static class HandWritingClass
    {
        public static Color PanColor { get; set; }

        public static int PenThickness { get; set; }
    }
}
