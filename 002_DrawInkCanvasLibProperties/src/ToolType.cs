namespace DrawInkCanvasLib
{
    /// <summary>
    /// The tools of the geometry board. The toolbar buttons' Tag strings are parsed to these
    /// names, so they must stay as they are.
    /// </summary>
    public enum ToolType
    {
        Pencil,
        Line,
        DottedLine,
        Ellipse,
        Triangle,
        Rectangle,
        Polygon5,
        Polygon6,
        Pointer,
        Erase
    }
}
