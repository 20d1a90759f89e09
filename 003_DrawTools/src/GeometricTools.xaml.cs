/*
 * Runs a drawing window with two stacked ink canvases. Freehand ink goes to inkCanvasNotes, while
 * lines, dotted lines, triangles, rectangles, polygons and ellipses are built in code on
 * inkCanvasGraphics from mouse events. A toolbar press sets DrawType, whose setter swaps button
 * images, cursor and editing mode; the press handler then raises the canvas that must receive
 * input through Panel.SetZIndex. A left press records a start point, each move with the button
 * held rebuilds the shape from that point to the cursor and selects it, and a release switches to
 * Pointer so the shape can be moved. PanColor and PenThickness feed one shared DrawingAttributes
 * object and the palette controls, while a context menu and an eraser popup delete selections,
 * erase ink or clear both layers.
 */
using DrawInkCanvasLib;
using zalveza.mycontrol;
using zalveza.mycontrol._AutoSizeForm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawTools
{
    public partial class GeometricTools
    {
        #region 全局变量
        /// <summary>
        /// One DrawingAttributes instance handed to both canvases in Set_PenLoad. PanColor writes
        /// its Color and PenThickness writes its Width and Height, so both layers draw new ink with
        /// the current pen.
        /// </summary>
        DrawingAttributes drawing = new DrawingAttributes();

        //用于记录绘制Stroke
        private Stroke drawStroke = null;

        /// <summary>
        /// Window handle source captured in SourceInitialized; it is only used to attach
        /// ScreenManager.WndProc as a message hook.
        /// </summary>
        private HwndSource _hwndSource;
        private Shape shape;
        /// <summary>
        /// Point in inkCanvasGraphics coordinates where the current drag began; the Drawing_
        /// methods use it as the fixed corner or anchor. While no button is held,
        /// drawingCanvas_MouseMove keeps overwriting it with the hover position, so it still holds
        /// a recent point if a press is not seen.
        /// </summary>
        private Point mouseLeftDownPoint;
        /// <summary>
        /// Latest cursor position during a left-button drag, set by drawingCanvas_MouseMove just
        /// before the Drawing_ method for the active tool runs.
        /// </summary>
        private Point currentPoint;
        /// <summary>
        /// Scratch Uri reused for every pack URI in the DrawType setter and btnE_Click; it carries
        /// no state from one call to the next.
        /// </summary>
        private Uri imgUrl;
        /// <summary>
        /// Holds the cursor bytes loaded for the Rectangle tool; the other tools keep their cursor
        /// streams in locals.
        /// </summary>
        private System.IO.MemoryStream stream6;
        /// <summary>
        /// Anchor of the ellipse drag in canvas coordinates, recorded on mouse-down and compared
        /// with the cursor on each move to size the shape.
        /// </summary>
        private Point startPosition;
        /// <summary>
        /// Ellipse element added to inkCanvasGraphics.Children on an Ellipse press and resized on
        /// each move; it is a child UIElement, not a Stroke, so deleting it goes through Children.
        /// </summary>
        private Shape insertShape;

        /// <summary>
        /// Vertex count for the polygon tools; the DrawType setter stores 5 for Polygon5 and 6 for
        /// Polygon6, while the Drawing_Polygon methods pass their own literal counts to
        /// CreateRegularPolygon.
        /// </summary>
        private int _SideCount = 5;
        public int SideCount
        {
            get { return _SideCount; }
            set { _SideCount = value; }
        }


        /// <summary>
        /// Set_PenLoad still assigns DrawType through the property at start-up, so the setter runs
        /// once and the images, cursor and editing mode get their first values.
        /// </summary>
        private ToolType _DrawType = ToolType.Pencil; //默认为铅笔
        /// <summary>
        /// Changing the tool has side effects. Each set mirrors the value to
        /// DrawingProperty.ToolType, repaints the toolbar so only the chosen button shows its _2
        /// image, and sets cursor and editing mode. It does not change z-order; callers such as
        /// ToolButton_PreviewMouseDown and the eraser handlers do that themselves.
        /// </summary>
        public ToolType DrawType
        {

            get { return _DrawType; }
            set
            {
                _DrawType = value;
                // Mirrors the tool into the DrawingProperty holder, which this class also fills
                // with the colour, the thickness and the notes canvas.
                DrawingProperty.ToolType = _DrawType;
                // Every case rewrites all ten button backgrounds, so the previous tool's
                // highlighted image is always cleared; adding a tool means adding its button to
                // every case and to btnE_Click.
                switch (_DrawType)
                {

                    #region 铅笔
                    // Pencil is the only case that configures inkCanvasNotes: it gets the custom
                    // pen cursor and Ink mode, so that canvas collects freehand strokes itself
                    // with the shared attributes.
                    case ToolType.Pencil:
                        // The _2 image marks the selected tool; every other button gets its plain
                        // image.
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        ////设置铅笔光标
                        inkCanvasNotes.UseCustomCursor = true;

                        // The cursor is built from a byte-array resource wrapped in a
                        // MemoryStream, because the Cursor constructor used here reads cursor data
                        // from a stream.
                        System.IO.MemoryStream pen = new System.IO.MemoryStream(Properties.Resources.Pen);

                        // The Pencil cursor goes on inkCanvasNotes, the layer on top while Pencil
                        // is active; the shape tools set the cursor of inkCanvasGraphics instead.
                        inkCanvasNotes.Cursor = new Cursor(pen);
                        // Ink mode lets the notes canvas record strokes on its own; no code in
                        // this class builds Pencil strokes.
                        inkCanvasNotes.EditingMode = InkCanvasEditingMode.Ink;
                        break;
                    #endregion
                    #region 直线
                    // Line and the other shape tools put inkCanvasGraphics into None mode, so the
                    // canvas collects nothing itself and the mouse handlers here build each stroke
                    // in code.
                    case ToolType.Line:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置直线光标
                        System.IO.MemoryStream Line = new System.IO.MemoryStream(Properties.Resources.Line);
                        inkCanvasGraphics.Cursor = new Cursor(Line);
                        // With None the canvas neither inks nor selects, leaving
                        // drawingCanvas_MouseMove as the only path that adds strokes for this
                        // tool.
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion

                    #region 虚线
                    // Dotted line shares the line cursor resource and the same None mode; only the
                    // stroke class built in Drawing_DottedLine differs.
                    case ToolType.DottedLine:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置直线光标
                        System.IO.MemoryStream Line2 = new System.IO.MemoryStream(Properties.Resources.Line);
                        inkCanvasGraphics.Cursor = new Cursor(Line2);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion
                    #region 椭圆
                    // Ellipse is set up like the stroke tools, but drawingCanvas_MouseDown
                    // switches the graphics canvas to Select right after it adds the shape.
                    case ToolType.Ellipse:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置椭圆光标
                        System.IO.MemoryStream Rectangle = new System.IO.MemoryStream(Properties.Resources.Rectangle);
                        // Ellipse, Triangle, Polygon5 and Polygon6 all reuse the Rectangle cursor
                        // resource.
                        inkCanvasGraphics.Cursor = new Cursor(Rectangle);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion
                    #region 三角
                    // Triangle uses the Rectangle cursor and None mode; its outline is computed by
                    // Drawing_Triangle during the drag.
                    case ToolType.Triangle:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置三角光标
                        System.IO.MemoryStream triangleImg = new System.IO.MemoryStream(Properties.Resources.Rectangle);
                        inkCanvasGraphics.Cursor = new Cursor(triangleImg);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion

                    #region 矩形
                    // Rectangle keeps its cursor stream in the stream6 field rather than in a
                    // local.
                    case ToolType.Rectangle:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置矩形光标
                        stream6 = new System.IO.MemoryStream(Properties.Resources.Rectangle);
                        inkCanvasGraphics.Cursor = new Cursor(stream6);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion

                    #region 五边形
                    // Polygon5 also stores 5 in SideCount before setting the cursor and mode.
                    case ToolType.Polygon5:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        //设置五边形光标
                        SideCount = 5;
                        System.IO.MemoryStream Polygon5 = new System.IO.MemoryStream(Properties.Resources.Rectangle);
                        inkCanvasGraphics.Cursor = new Cursor(Polygon5);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion

                    #region 六边形
                    case ToolType.Polygon6:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon_2.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        // Same as Polygon5 but records 6 sides.
                        SideCount = 6;
                        System.IO.MemoryStream Polygon6 = new System.IO.MemoryStream(Properties.Resources.Rectangle);
                        inkCanvasGraphics.Cursor = new Cursor(Polygon6);
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                        break;
                    #endregion

                    #region 鼠标形状
                    // Pointer switches inkCanvasGraphics to Select, so existing strokes and
                    // ellipse elements can be picked, moved and resized, and shows the standard
                    // arrow cursor.
                    case ToolType.Pointer:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer_2.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        // Select mode is what lets inkCanvasGraphics_MouseUp leave a freshly drawn
                        // shape selected and movable.
                        inkCanvasGraphics.EditingMode = InkCanvasEditingMode.Select;
                        // UseCustomCursor keeps the InkCanvas from replacing the assigned Arrow
                        // with its own Select-mode cursor.
                        inkCanvasGraphics.UseCustomCursor = true;
                        inkCanvasGraphics.Cursor = System.Windows.Input.Cursors.Arrow;
                        break;
                    #endregion

                    #region 橡皮
                    // Erase only repaints the buttons: it changes neither cursor nor editing mode,
                    // and the eraser itself is set up in btnE_Click.
                    case ToolType.Erase:
                        imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                        this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                        this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                        this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);
                        this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        imgUrl = new Uri("pack://application:,,,/skin/Erase_2.png", UriKind.Absolute);//替换按钮样式
                        this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                        break;
                        #endregion
                }

            }
        }

        //用于保存画笔颜色
        SolidColorBrush color = new SolidColorBrush();
        //用于记录绘制时候的标志位
        bool drawFlag = false;

        /// <summary>
        /// Current pen colour, white by default; set it through PanColor so the palette, the shared
        /// attributes and DrawingProperty stay in step.
        /// </summary>
        Color _PanColor = Colors.White;
        /// <summary>
        /// 颜色
        /// </summary>
        public Color PanColor
        {
            get { return _PanColor; }
            // Setting the colour updates the line preview, the colour swatch, all five thickness
            // samples and the shared DrawingAttributes. Strokes already on a canvas keep their
            // colour, and an ellipse reads _PanColor only when CreateShape makes it.
            set
            {
                _PanColor = value;
                DrawingProperty.PanColor = _PanColor;
                SolidColorBrush brush = new SolidColorBrush(_PanColor);
                this.LineModel.Background = brush;
                // One brush is shared by the swatch and the five samples, while LineModel gets a
                // brush of its own.
                SolidColorBrush modelBrush = new SolidColorBrush(_PanColor);
                this.lblColor.Background = modelBrush;
                this.Model_1.Background = modelBrush;
                this.Model_2.Background = modelBrush;
                this.Model_3.Background = modelBrush;
                this.Model_4.Background = modelBrush;
                this.Model_5.Background = modelBrush;
                // Both canvases hold this same attributes object, so the next ink stroke on either
                // one uses the new colour.
                this.drawing.Color = _PanColor;
            }
        }
        /// <summary>
        /// Pen width in device-independent units, 5 by default; the Model handlers offer 5, 8, 11,
        /// 14 and 17.
        /// </summary>
        private int _PenThickness = 5;
        /// <summary>
        /// 画笔粗细
        /// </summary>
        public int PenThickness
        {
            get { return _PenThickness; }
            // Setting a thickness resizes the LineModel preview, sets the shared attributes' width
            // and height, and highlights the Border around the matching sample.
            set
            {
                _PenThickness = value;
                DrawingProperty.PenThickness = _PenThickness;
                var brush = new SolidColorBrush(Colors.BurlyWood);
                // The preview bar's height mirrors the thickness, so 11 gives an 11-unit-tall bar.
                this.LineModel.Height = _PenThickness;
                // Width and Height are set equal, giving a round pen tip of that diameter.
                drawing.Width = PenThickness;
                drawing.Height = PenThickness;
                // Only the five preset values have a case; any other value still updates the pen
                // but leaves the previous sample highlight in place.
                switch (_PenThickness)
                {
                    // Each case paints the chosen sample's parent Border grey (#d2d2d2) and clears
                    // the other four, so one sample looks selected. Each Model label's parent must
                    // be a Border; with any other parent the cast yields null and the assignment
                    // throws.
                    case 5:
                        (Model_1.Parent as Border).Background = new SolidColorBrush
                            ((Color)ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    // 8 highlights the second sample and clears the rest.
                    case 8:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = new SolidColorBrush
                            ((Color)ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 11:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = new SolidColorBrush
                            ((Color)ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 14:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = new SolidColorBrush
                            ((Color)ColorConverter.ConvertFromString("#d2d2d2"));
                        (Model_5.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        break;
                    case 17:
                        (Model_1.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_2.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_3.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_4.Parent as Border).Background = System.Windows.Media.Brushes.Transparent;
                        (Model_5.Parent as Border).Background = new SolidColorBrush
                            ((Color)ColorConverter.ConvertFromString("#d2d2d2"));
                        break;
                }
            }
        }
        /// <summary>
        /// Built with the saved MainWindowStateInfo and this window; the field keeps the manager
        /// referenced for the window's lifetime.
        /// </summary>
        private WindowStateManager windowStateManager;
        #endregion
        /// <summary>
        /// Order matters here: InitializeComponent must run before any named control is touched,
        /// the handlers are wired next, and Set_PenLoad comes near the end because its setters
        /// write to toolbar buttons, palette labels and both canvases.
        /// </summary>
        public GeometricTools()
        {
            windowStateManager = new WindowStateManager(SettingsManager.ApplicationSettings.MainWindowStateInfo, this);
            InitializeComponent();
            //添加键盘事件
            this.KeyDown += new KeyEventHandler(MainWindow_KeyDown);
            //给工具栏按钮添加Click事件
            this.buttonToolPointer.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            // All nine shape, pencil and pointer buttons share one handler that reads the tool
            // name from the button's Tag; btnErase is not registered here.
            this.buttonToolRectangle.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonToolEllipse.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonToolLine.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonDottedLine.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonToolPencil.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonTriangle.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.buttonPolygon.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            this.btnPolygon_6.PreviewMouseDown += new MouseButtonEventHandler(ToolButton_PreviewMouseDown);
            //给drawingCanvas添加鼠标事件
            inkCanvasGraphics.AddHandler(Window.MouseLeftButtonDownEvent, new MouseButtonEventHandler(drawingCanvas_MouseDown), true);
            // Left and right presses both go through AddHandler with handledEventsToo set to true,
            // so drawingCanvas_MouseDown still runs when the InkCanvas has already marked the
            // press handled; the right button leads to the context menu.
            inkCanvasGraphics.AddHandler(Window.MouseRightButtonDownEvent, new MouseButtonEventHandler(drawingCanvas_MouseDown), true);
            // Move and left-release on the graphics canvas drive shape drawing and the switch back
            // to Pointer.
            inkCanvasGraphics.MouseMove += drawingCanvas_MouseMove;
            inkCanvasGraphics.MouseLeftButtonUp += inkCanvasGraphics_MouseUp;
            // The notes canvas handlers hand input back to the graphics layer: a move turns off
            // graphics editing while something is selected there, and a release on an empty notes
            // canvas raises the graphics layer.
            inkCanvasNotes.MouseMove += inkCanvasNotes_MouseMove;
            inkCanvasNotes.MouseLeftButtonUp += inkCanvasNotes_MouseUp;
            // SourceInitialized fires once the native window exists, the earliest point at which
            // an HwndSource can be obtained for the hook.
            this.SourceInitialized += (sender, e) =>
            {
                //获取窗体句柄
                _hwndSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;

                //添加处理程序
                if (_hwndSource != null)
                {
                    // The as-cast yields null when the visual has no HwndSource, and in that case
                    // no hook is added.
                    _hwndSource.AddHook(ScreenManager.WndProc);
                }
            };
            // The window opens maximised.
            this.WindowState = WindowState.Maximized;
            // Defaults are applied before the context menu is created; the setters do not use it.
            Set_PenLoad();
            CreateContextMenu();
        }

        #region enum
        /// <summary>
        /// Commands carried in MenuItem.Tag; the click and open handlers cast the Tag back to this
        /// enum, so every menu item must carry one or the cast throws.
        /// </summary>
        internal enum ContextMenuCommand
        {
            Delete
        }
        #endregion
        #region 快捷菜单
        /// <summary>
        /// Built once in the constructor and reopened on each right click rather than rebuilt.
        /// </summary>
        ContextMenu contextMenu;
        private void CreateContextMenu()
        {
            contextMenu = new ContextMenu();
            MenuItem miItem = new MenuItem();
            miItem.Header = "删除";
            // The Tag, not the header text, decides what a click does.
            miItem.Tag = ContextMenuCommand.Delete;
            // One click handler serves every item and branches on the Tag.
            miItem.Click += new RoutedEventHandler(contextMenuItem_Click);
            contextMenu.Items.Add(miItem);
        }

        /// <summary>
        /// Removes whatever is selected on inkCanvasGraphics, both child elements such as ellipses
        /// and strokes; ink on inkCanvasNotes is never touched.
        /// </summary>
        void contextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mItem = sender as MenuItem;
            if (mItem == null)
            {
                // Only MenuItem senders are handled; anything else returns at once.
                return;
            }
            ContextMenuCommand cmd = (ContextMenuCommand)mItem.Tag;
            switch (cmd)
            {
                case ContextMenuCommand.Delete:
                    //获取图形图层选择部分的元素
                    ReadOnlyCollection<UIElement> selectedElements = inkCanvasGraphics.GetSelectedElements();
                    //获取图形图层选择部分的线条
                    StrokeCollection selectedStrokes = inkCanvasGraphics.GetSelectedStrokes();
                    if (selectedElements.Count > 0)
                    {
                        // ToList takes a snapshot, so removing children while looping cannot
                        // disturb the selection collection being iterated.
                        foreach (UIElement element in selectedElements.ToList())
                        {
                            inkCanvasGraphics.Children.Remove(element);
                        }
                    }
                    if (selectedStrokes.Count > 0)
                    {
                        // Remove with a StrokeCollection drops all selected strokes in one call.
                        inkCanvasGraphics.Strokes.Remove(selectedStrokes);
                    }
                    break;
            }
        }

        /// <summary>
        /// Refreshes each item's enabled state from the current selection before opening, so Delete
        /// is greyed out when nothing on the graphics canvas is selected.
        /// </summary>
        void ShowContextMenu(MouseButtonEventArgs e)
        {
            Point mousePos = e.GetPosition(this);
            foreach (var item in contextMenu.Items)
            {
                MenuItem mItem = item as MenuItem;
                if (mItem != null)
                {
                    // The selection is re-read for every item; with the single Delete item that is
                    // one read per opening.
                    ContextMenuCommand cmd = (ContextMenuCommand)mItem.Tag;
                    //获取图形图层选择部分的元素
                    ReadOnlyCollection<UIElement> selectedElements = inkCanvasGraphics.GetSelectedElements();
                    //获取图形图层选择部分的线条
                    StrokeCollection selectedStrokes = inkCanvasGraphics.GetSelectedStrokes();
                    switch (cmd)
                    {
                        case ContextMenuCommand.Delete:
                            // Delete is enabled when at least one element or one stroke is
                            // selected; a lone selected ellipse with no strokes is enough.
                            if ((selectedElements.Count > 0) || (selectedStrokes.Count > 0))
                            {
                                mItem.IsEnabled = true;
                            }
                            else
                            {
                                mItem.IsEnabled = false;
                            }
                            break;
                    }
                }
            }
            // The menu is opened directly through IsOpen instead of being assigned as a canvas's
            // ContextMenu.
            contextMenu.IsOpen = true;
        }
        #endregion

        #region 初始化

        /// <summary>
        /// Applies start-up defaults through the public setters, so buttons, palette and
        /// DrawingProperty get the same updates a later user choice would give.
        /// </summary>
        private void Set_PenLoad()
        {
            // Thickness 5 also highlights the first sample, and white colours the swatch and
            // samples.
            PenThickness = 5;
            PanColor = Colors.White;
            // Pencil starts active, which puts inkCanvasNotes into Ink mode with the pen cursor.
            DrawType = ToolType.Pencil;
            // Both canvases get the one DrawingAttributes object that the two setters above have
            // already filled.
            inkCanvasNotes.DefaultDrawingAttributes = drawing;
            inkCanvasGraphics.DefaultDrawingAttributes = drawing;
            inkCanvasGraphics.UseCustomCursor = true;
            // Notes above graphics matches the Pencil tool, since the higher canvas is hit first
            // by the mouse.
            Panel.SetZIndex(inkCanvasNotes, 2);
            Panel.SetZIndex(inkCanvasGraphics, 1);
            // Publishes the notes canvas through DrawingProperty.
            DrawingProperty.DrawInkCanvas = this.inkCanvasNotes;
        }
        #endregion

        #region inkcanvas事件
        /// <summary>
        /// When the notes canvas sees movement while something on the graphics canvas is selected,
        /// graphics editing is turned off with None; this check repeats on every move over the
        /// notes layer.
        /// </summary>
        void inkCanvasNotes_MouseMove(object sender, MouseEventArgs e)
        {
            ReadOnlyCollection<UIElement> selectedElements = inkCanvasGraphics.GetSelectedElements();
            //获取图形图层选择部分的线条
            StrokeCollection selectedStrokes = inkCanvasGraphics.GetSelectedStrokes();
            if ((selectedElements.Count > 0) || (selectedStrokes.Count > 0))
            {
                inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
            }
        }
        #endregion

        #region 鼠标事件

        #region 工具栏按钮Click事件
        /// <summary>
        /// Presses on the nine registered toolbar buttons land here. The button's Tag must be an
        /// exact ToolType name, because Enum.Parse throws on any other text. After the setter runs,
        /// the z-order decides which canvas gets input.
        /// </summary>
        void ToolButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DrawType = (ToolType)Enum.Parse(typeof(ToolType), ((System.Windows.Controls.Primitives.ButtonBase)sender).Tag.ToString());
            // The tool is compared by its string name; Pencil is the only tool that puts the notes
            // layer on top.
            if (DrawType.ToString() == "Pencil")
            {
                Panel.SetZIndex(inkCanvasGraphics, 1);
                Panel.SetZIndex(inkCanvasNotes, 2);
            }
            else if (DrawType.ToString() == "Pointer")
            {
                // Pointer gets the same order as the shape tools, so selection happens on the
                // graphics layer.
                Panel.SetZIndex(inkCanvasGraphics, 2);
                Panel.SetZIndex(inkCanvasNotes, 1);
            }
            else
            {
                Panel.SetZIndex(inkCanvasGraphics, 2);
                Panel.SetZIndex(inkCanvasNotes, 1);
            }
            // Marking the tunnelling PreviewMouseDown handled stops the button's own mouse-down
            // handling for this press.
            e.Handled = true;
        }

        #endregion

        #region 画板事件
        /// <summary>
        /// Left press: remember the start point and forget the previous stroke. Only Ellipse does
        /// real work here; the stroke tools wait for the first move. Any other button, and only the
        /// right one is registered, opens the context menu.
        /// </summary>
        void drawingCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Position relative to the sender, which is inkCanvasGraphics because only that
                // canvas registers this handler.
                mouseLeftDownPoint = e.GetPosition(sender as InkCanvas);//记录鼠标左键按下的坐标
                // Clearing drawStroke ends the previous shape; without it the first move of this
                // drag would remove the stroke drawn before.
                drawStroke = null;
                // A double click skips the Ellipse setup below, while the start point and cleared
                // drawStroke above still apply.
                if (e.ClickCount == 2)
                {
                }
                else
                {
                    switch (DrawType)
                    {
                        //在drawingCanvas上实时绘制直线
                        case ToolType.Line:
                            // Line and dotted line draw nothing on press; the first move with the
                            // button held creates their stroke.
                            break;
                        //在drawingCanvas上实时绘制虚线
                        case ToolType.DottedLine:
                            break;
                        //在drawingCanvas上实时绘制椭圆
                        case ToolType.Ellipse:
                            // drawFlag tells drawingCanvas_MouseMove that an ellipse is being
                            // sized.
                            drawFlag = true;
                            //获取鼠标左键按下坐标
                            InkCanvas ink = sender as InkCanvas;
                            startPosition = e.GetPosition(ink);
                            //创建控件
                            insertShape = CreateShape();
                            //设置控件的渲染位置
                            InkCanvas.SetLeft(insertShape, e.GetPosition(ink).X);
                            // The shape starts with its top-left at the press point and no
                            // explicit size; moves grow it from there.
                            InkCanvas.SetTop(insertShape, e.GetPosition(ink).Y);
                            // The ellipse becomes a child element of the canvas, so deleting it
                            // goes through Children rather than Strokes.
                            ink.Children.Add(insertShape);

                            // Selects the new ellipse and switches to Select mode, so once drawn
                            // it can be moved and resized like other selected items.
                            inkCanvasGraphics.Select(new UIElement[] { insertShape });
                            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
                            inkCanvasGraphics.EditingMode = InkCanvasEditingMode.Select;
                            break;
                        //在drawingCanvas上实时绘制矩形
                        case ToolType.Rectangle:
                            break;
                        //在drawingCanvas上实时绘制五边形
                        case ToolType.Polygon5:
                            break;
                        //在drawingCanvas上实时绘制六边形
                        case ToolType.Polygon6:
                            break;
                        case ToolType.Erase:
                            break;
                    }
                }
            }
            else
            {
                // Right presses reach here and open the context menu, with Delete enabled or
                // disabled by the current selection.
                ShowContextMenu(e);
            }
        }

        /// <summary>
        /// While the left button is held, the active tool redraws its shape from mouseLeftDownPoint
        /// to the cursor; with no button held, the hover point is kept as the next start point.
        /// </summary>
        void drawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Mouse.LeftButton reads the live button state, so any move with the left button down
            // counts as a drag.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // currentPoint uses inkCanvasGraphics coordinates, matching mouseLeftDownPoint.
                currentPoint = e.GetPosition(sender as InkCanvas);
                switch (DrawType)
                {
                    #region 铅笔
                    // Pencil ink is collected by inkCanvasNotes itself, so nothing is done here.
                    case ToolType.Pencil:
                        break;
                    #endregion
                    #region 直线
                    case ToolType.Line:
                        // Drawing_Line reads mouseLeftDownPoint and the currentPoint just stored.
                        Drawing_Line();
                        break;
                    #endregion

                    #region 虚线
                    case ToolType.DottedLine:
                        Drawing_DottedLine();
                        break;
                    #endregion

                    #region 椭圆
                    case ToolType.Ellipse:
                        InkCanvas ink = sender as InkCanvas;
                        // Resizes only an ellipse created by a press; insertShape stays null until
                        // the first Ellipse press.
                        if (drawFlag && insertShape != null)
                        {
                            // A Line shape would be sized by its end point relative to its own
                            // origin: start (100,100) and cursor (160,130) give X2 60 and Y2 30.
                            if (insertShape is System.Windows.Shapes.Line)
                            {
                                (insertShape as System.Windows.Shapes.Line).X1 = 0;
                                (insertShape as System.Windows.Shapes.Line).X2 = e.GetPosition(ink).X - startPosition.X;
                                (insertShape as System.Windows.Shapes.Line).Y1 = 0;
                                (insertShape as System.Windows.Shapes.Line).Y2 = e.GetPosition(ink).Y - startPosition.Y;
                            }
                            else
                            {
                                //更改图形控件的宽度
                                if (e.GetPosition(ink).X > startPosition.X)
                                {
                                    // Dragging right or down just sets the size: start (200,100)
                                    // to cursor (260,180) gives Width 60 and Height 80.
                                    insertShape.Width = e.GetPosition(ink).X - startPosition.X;
                                }
                                else
                                {
                                    // Dragging left moves the left edge to the cursor and keeps
                                    // the right edge at the start: start (200,100) to cursor
                                    // (150,100) gives Width 50 and Left 150.
                                    insertShape.Width = startPosition.X - e.GetPosition(ink).X;
                                    InkCanvas.SetLeft(insertShape, e.GetPosition(ink).X);
                                }
                                //更改图形控件的高度
                                if (e.GetPosition(ink).Y > startPosition.Y)
                                {
                                    insertShape.Height = e.GetPosition(ink).Y - startPosition.Y;
                                }
                                else
                                {
                                    // Upward drags work the same way: the top moves to the cursor
                                    // and Height is the distance back to the start.
                                    insertShape.Height = startPosition.Y - e.GetPosition(ink).Y;
                                    InkCanvas.SetTop(insertShape, e.GetPosition(ink).Y);
                                }
                            }
                        }
                        break;
                    #endregion

                    #region 三角
                    // Triangle, rectangle and polygon tools each rebuild their stroke on every
                    // move.
                    case ToolType.Triangle:
                        Drawing_Triangle();
                        break;

                    #endregion

                    #region 矩形
                    case ToolType.Rectangle:
                        Drawing_Rectangle();
                        break;
                    #endregion

                    #region 五边形
                    case ToolType.Polygon5:
                        Drawing_Polygon5();
                        break;
                    #endregion

                    #region 六边形
                    case ToolType.Polygon6:
                        Drawing_Polygon6();
                        break;
                    #endregion

                    #region 鼠标
                    // Pointer and Erase draw nothing here.
                    case ToolType.Pointer:
                        break;
                    #endregion

                    #region 橡皮
                    case ToolType.Erase:
                        break;
                    #endregion
                }
            }
            else
            {
                // Tracking the hover point gives a stroke tool a start point even if its press was
                // not seen by drawingCanvas_MouseDown.
                mouseLeftDownPoint = e.GetPosition(sender as InkCanvas);
            }
        }

        /// <summary>
        /// Each shape tool draws one shape per selection: after a left release on the graphics
        /// canvas the tool becomes Pointer, switching that canvas to Select with the new shape
        /// still selected and ready to move.
        /// </summary>
        private void inkCanvasGraphics_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (DrawType != ToolType.Pencil)
                DrawType = ToolType.Pointer;
        }
        /// <summary>
        /// If the notes canvas is still empty after a release, for instance a Pencil press that
        /// drew nothing, it is lowered and disabled and the tool falls back to Pointer on the
        /// graphics layer; with any ink present Pencil stays active.
        /// </summary>
        private void inkCanvasNotes_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (inkCanvasNotes.Strokes.Count <= 0)
            {
                Panel.SetZIndex(inkCanvasNotes, 1);
                Panel.SetZIndex(inkCanvasGraphics, 2);
                // None stops the notes canvas from inking while it sits below; choosing Pencil
                // again restores Ink mode through the DrawType setter.
                inkCanvasNotes.EditingMode = InkCanvasEditingMode.None;
                DrawType = ToolType.Pointer;
            }
        }
        #endregion

        #endregion

        #region Border

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the line-settings popup when the bordered control is released.
            pop_lineBorder.IsOpen = true;
        }
        #endregion
        #region 控件处理
        /// <summary>
        /// Makes the ellipse for the Ellipse tool, outlined in the current pen colour at the
        /// current thickness with no fill set; its size is left for drawingCanvas_MouseMove to fill
        /// in.
        /// </summary>
        private Shape CreateShape()
        {
            SolidColorBrush brushColor = new SolidColorBrush(_PanColor);
            Ellipse ellipse = new Ellipse { Stroke = brushColor, StrokeThickness = _PenThickness };
            return ellipse;
        }
        #endregion

        #region StylusPoint绘制

        /// <summary>
        /// Each move rebuilds a two-point stroke from the press point to the cursor. The stroke
        /// from the previous move is removed first, so one stroke exists per drag; once mouse-down
        /// clears drawStroke, the next drag leaves this one in place.
        /// </summary>
        private void Drawing_Line()
        {
            //存储绘制直线的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            points.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
            points.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
            //如果没有完成一次绘制，就会删除线条
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new LineStroke(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }
        /// <summary>
        /// Same as Drawing_Line except that the stroke object is a PathStrokeK.
        /// </summary>
        private void Drawing_DottedLine()
        {
            //存储绘制直线的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            points.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
            points.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
            //如果没有完成一次绘制，就会删除线条
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new PathStrokeK(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }
        /// <summary>
        /// Builds a triangle inscribed in a circle derived from the drag: half of each axis's drag
        /// plus 100 is the centre offset, and the smaller half is the radius. Press (100,100) and
        /// cursor (300,200) give middleX (300 + 100 - 100) / 2 = 150 and middleY 100, centre
        /// (250,200) and radius 100, so the top vertex is (250,100).
        /// </summary>
        private void Drawing_Triangle()
        {
            //存储绘制三角的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            // The +100 means a zero-length drag still gives offset and radius 50. Dragging more
            // than 100 left or up makes a half negative, and a negative radius puts the vertices
            // on the opposite side of the centre.
            double middleX = (currentPoint.X + 100 - mouseLeftDownPoint.X) / 2;
            double middleY = (currentPoint.Y + 100 - mouseLeftDownPoint.Y) / 2;
            List<Point> ps = CreateRegularPolygon(3, mouseLeftDownPoint.X + middleX, mouseLeftDownPoint.Y + middleY, Math.Min(middleX, middleY));
            // Only the first three points of the polygon list become the triangle's corners.
            points.Add(new StylusPoint(ps[0].X, ps[0].Y));
            points.Add(new StylusPoint(ps[1].X, ps[1].Y));
            points.Add(new StylusPoint(ps[2].X, ps[2].Y));
            //如果没有完成一次绘制，就会删除线条
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new TriangleStroke(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }
        /// <summary>
        /// Rectangle corners come straight from the press point and the cursor, with no offset.
        /// Press (10,20) and cursor (110,70) yield (10,20), (10,70), (110,20), (110,70) in that
        /// order, which is not perimeter order; RectangleStroke receives them as given.
        /// </summary>
        private void Drawing_Rectangle()
        {
            //存储绘制矩形的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            points.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
            points.Add(new StylusPoint(mouseLeftDownPoint.X, currentPoint.Y));
            points.Add(new StylusPoint(currentPoint.X, mouseLeftDownPoint.Y));
            points.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
            //如果没有完成一次绘制，就会删除矩形
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new RectangleStroke(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }

        /// <summary>
        /// Same circle construction as Drawing_Triangle with five sides.
        /// </summary>
        private void Drawing_Polygon5()
        {
            //存储绘制五边形的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            // With no drag at all, press and cursor at (100,100), middleX = middleY = 50, giving a
            // pentagon centred at (150,150) with radius 50.
            double middleX = (currentPoint.X + 100 - mouseLeftDownPoint.X) / 2;
            double middleY = (currentPoint.Y + 100 - mouseLeftDownPoint.Y) / 2;
            List<Point> ps = CreateRegularPolygon(5, mouseLeftDownPoint.X + middleX, mouseLeftDownPoint.Y + middleY, Math.Min(middleX, middleY));
            points.Add(new StylusPoint(ps[0].X, ps[0].Y));
            points.Add(new StylusPoint(ps[1].X, ps[1].Y));
            points.Add(new StylusPoint(ps[2].X, ps[2].Y));
            points.Add(new StylusPoint(ps[3].X, ps[3].Y));
            points.Add(new StylusPoint(ps[4].X, ps[4].Y));
            // ps[5] is the point reached after stepping through a full turn, back on the first
            // vertex, so the outline returns to its start.
            points.Add(new StylusPoint(ps[5].X, ps[5].Y));
            // Removing the stroke built by the previous move keeps one pentagon per drag.
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new Polygon5Stroke(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }
        /// <summary>
        /// Returns regular-polygon points around (middleX, middleY) at distance length, starting
        /// straight above the centre because screen y grows downward. After the first point the
        /// loop steps the angle by 2π/sideCount and adds a point while the angle was still below
        /// the limit. For sideCount 6 the angles run -1.571, -0.524, 0.524, 1.571, 2.618, 3.665,
        /// then about 4.712, so the list holds at least sideCount + 1 points, with index sideCount
        /// back on the first vertex.
        /// </summary>
        private List<Point> CreateRegularPolygon(int sideCount, double middleX, double middleY, double length)
        {
            List<Point> points = new List<Point>();
            double pi = Math.PI;
            double angle = -pi * 0.5;
            // The first vertex sits at (middleX, middleY - length): centre (250,200) with length
            // 100 gives (250,100).
            points.Add(new Point((float)(Math.Cos(-pi * 0.5) * length + middleX), (float)(Math.Sin(-pi * 0.5) * length + middleY)));
            while (angle < 4.71238898038469)
            {
                angle += 2 * Math.PI / sideCount;
                // Casting to float rounds each coordinate to single precision before it is widened
                // back into the double-based Point.
                var x = (float)(Math.Cos(angle) * length + middleX);
                var y = (float)(Math.Sin(angle) * length + middleY);
                points.Add(new Point(x, y));
            }
            return points;
        }
        /// <summary>
        /// Six-sided version of the same construction; indices 0 to 5 are copied, where ps[5] is
        /// the last distinct vertex and the closing point at index 6 is not used.
        /// </summary>
        private void Drawing_Polygon6()
        {
            //存储绘制六边形的StylusPoint
            StylusPointCollection points = new StylusPointCollection();
            // Press (0,0) and cursor (100,100) give middleX = middleY = (100 + 100) / 2 = 100, so
            // the hexagon is centred at (100,100) with radius 100.
            double middleX = (currentPoint.X + 100 - mouseLeftDownPoint.X) / 2;
            double middleY = (currentPoint.Y + 100 - mouseLeftDownPoint.Y) / 2;
            List<Point> ps = CreateRegularPolygon(6, mouseLeftDownPoint.X + middleX, mouseLeftDownPoint.Y + middleY, Math.Min(middleX, middleY));
            points.Add(new StylusPoint(ps[0].X, ps[0].Y));
            points.Add(new StylusPoint(ps[1].X, ps[1].Y));
            points.Add(new StylusPoint(ps[2].X, ps[2].Y));
            points.Add(new StylusPoint(ps[3].X, ps[3].Y));
            points.Add(new StylusPoint(ps[4].X, ps[4].Y));
            points.Add(new StylusPoint(ps[5].X, ps[5].Y));
            if (drawStroke != null)
                inkCanvasGraphics.Strokes.Remove(drawStroke);
            drawStroke = new Polygon6Stroke(points);
            inkCanvasGraphics.Strokes.Add(drawStroke);
            //设置存储绘制笔画的StrokeInkCanvas是为今后的笔画选择和擦除准备的
            inkCanvasGraphics.Select(new StrokeCollection(new Stroke[] { drawStroke }));
        }
        #endregion

        #region 上下午内容

        /// <summary>
        /// The five preset colour handlers each assign one colour to PanColor, whose setter does
        /// all the repainting.
        /// </summary>
        private void ELWhite_Click(object sender, RoutedEventArgs e)
        {
            PanColor = Colors.White;
        }

        private void ELBlue_Click(object sender, RoutedEventArgs e)
        {
            PanColor = Colors.Blue;
        }

        private void ELRed_Click(object sender, RoutedEventArgs e)
        {
            PanColor = Colors.Red;
        }

        private void ELBlack_Click(object sender, RoutedEventArgs e)
        {
            PanColor = Colors.Black;
        }

        private void ELYellow_Click(object sender, RoutedEventArgs e)
        {
            PanColor = Colors.Yellow;
        }

        #region 橡皮

        //清除
        void btnDeleteALL_Click(object sender, RoutedEventArgs e)
        {
            // Clears both layers: elements and strokes of inkCanvasGraphics and the ink of
            // inkCanvasNotes. Afterwards the graphics layer is raised, the tool becomes Pointer
            // and the eraser popup closes.
            if (inkCanvasGraphics.Children.Count > 0)
            {
                inkCanvasGraphics.Children.Clear();
            }
            if (inkCanvasGraphics.Strokes.Count > 0)
            {
                inkCanvasGraphics.Strokes.Clear();
            }
            if (inkCanvasNotes.Strokes.Count > 0)
            {
                inkCanvasNotes.Strokes.Clear();
            }
            // Raised graphics plus Pointer leaves the window in selection mode on an empty canvas.
            Panel.SetZIndex(inkCanvasNotes, 1);
            Panel.SetZIndex(inkCanvasGraphics, 2);
            DrawType = ToolType.Pointer;
            this.pop_erase.IsOpen = false;
        }

        #endregion
        #endregion

        #region 画笔
        //颜色选择
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover highlight for the thickness samples: a Border whose child Label's Height
            // differs from PenThickness turns grey, while the selected sample stays as the
            // PenThickness setter painted it. The sender must be a Border with a Label child;
            // otherwise the cast yields null and reading Height throws.
            if ((((sender as Border).Child) as Label).Height != PenThickness)
            {
                (sender as Border).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d2d2d2"));
            }
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // On leave the highlight is removed, except on the sample whose height matches the
            // current thickness, which stays grey.
            if ((((sender as Border).Child) as Label).Height != PenThickness)
            {
                (sender as Border).Background = new SolidColorBrush(Colors.Transparent);
            }
        }

        #region 颜色赋值
        /// <summary>
        /// Opens the colour picker window, passing this window to its constructor and setting it as
        /// Owner; Show is non-modal, so drawing can go on while it is open.
        /// </summary>
        private void lblColor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //颜色选择器
            ColorW window_1 = new ColorW(this);
            // An owned window stays above its owner and is minimised and closed with it.
            window_1.Owner = this;
            window_1.Show();
        }

        /// <summary>
        /// A right click on the swatch opens the five preset colours above it.
        /// </summary>
        private void lblColor_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            pop_Color.IsOpen = true;
        }
        #endregion

        #region 笔画粗细赋值
        /// <summary>
        /// Each sample sets one of the five values the PenThickness switch recognises, so the
        /// highlight moves to the clicked sample.
        /// </summary>
        private void Model_1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 5;
        }

        private void Model_2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 8;
        }

        private void Model_3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 11;
        }

        private void Model_4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 14;
        }

        private void Model_5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PenThickness = 17;
        }
        #endregion

        #endregion

        #region 橡皮
        private void btnErase_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // The eraser button only opens pop_erase; the three handlers below each close that
            // popup when they finish.
            pop_erase.IsOpen = true;
        }

        //删除
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            //获取图形图层选择部分的元素
            ReadOnlyCollection<UIElement> selectedElements = inkCanvasGraphics.GetSelectedElements();
            //获取图形图层选择部分的线条
            StrokeCollection selectedStrokes = inkCanvasGraphics.GetSelectedStrokes();
            // Deletes the selection on the graphics layer. If that layer is empty, or nothing on
            // it is selected, it raises the graphics layer and switches to Pointer so a selection
            // can be made; otherwise the selected elements and strokes are removed. The popup
            // closes either way.
            if (inkCanvasGraphics.Strokes.Count <= 0 && !(inkCanvasGraphics.Children.Count > 0))
            {
                Panel.SetZIndex(inkCanvasNotes, 1);
                Panel.SetZIndex(inkCanvasGraphics, 2);
                DrawType = ToolType.Pointer;
            }
            else if (selectedElements.Count <= 0 && !(selectedStrokes.Count > 0))
            {
                // Nothing selected takes the same fallback as an empty canvas.
                Panel.SetZIndex(inkCanvasNotes, 1);
                Panel.SetZIndex(inkCanvasGraphics, 2);
                DrawType = ToolType.Pointer;
            }
            else
            {
                if (selectedElements.Count > 0)
                {
                    // Snapshot again, as in the context menu's Delete.
                    foreach (UIElement element in selectedElements.ToList())
                    {
                        inkCanvasGraphics.Children.Remove(element);
                    }
                }
                if (selectedStrokes.Count > 0)
                {
                    inkCanvasGraphics.Strokes.Remove(selectedStrokes);
                }
            }
            this.pop_erase.IsOpen = false;
        }

        //擦除
        private void btnE_Click(object sender, RoutedEventArgs e)
        {
            // Point erasing acts on the notes ink only. With no notes ink it falls back to Pointer
            // on the graphics layer. Otherwise it highlights Erase_2 by hand, raises
            // inkCanvasNotes and sets a 40 by 40 elliptical point eraser, without assigning
            // DrawType, so DrawType keeps its earlier value.
            if (inkCanvasNotes.Strokes.Count <= 0)
            {
                Panel.SetZIndex(inkCanvasNotes, 1);
                Panel.SetZIndex(inkCanvasGraphics, 2);
                DrawType = ToolType.Pointer;
            }
            else
            {
                // The button images are repainted directly because DrawType is not set here; these
                // lines match the Erase case of the setter.
                imgUrl = new Uri("pack://application:,,,/skin/Pencil.png", UriKind.Absolute);//替换按钮样式
                this.buttonToolPencil.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/Line.png", UriKind.Absolute);//替换按钮样式
                this.buttonToolLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/DottedLine.png", UriKind.Absolute);//替换按钮样式
                this.buttonDottedLine.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/ellipse.png", UriKind.Absolute);//替换按钮样式
                this.buttonToolEllipse.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/Triangle.png", UriKind.Absolute);//替换按钮样式
                this.buttonTriangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/rectangle.png", UriKind.Absolute);//替换按钮样式
                this.buttonToolRectangle.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/5Polygon.png", UriKind.Absolute);//替换按钮样式
                this.buttonPolygon.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/6Polygon.png", UriKind.Absolute);//替换按钮样式
                this.btnPolygon_6.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/Pointer.png", UriKind.Absolute);//替换按钮样式
                this.buttonToolPointer.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                imgUrl = new Uri("pack://application:,,,/skin/Erase_2.png", UriKind.Absolute);//替换按钮样式
                this.btnErase.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(imgUrl));
                Panel.SetZIndex(inkCanvasNotes, 2);
                Panel.SetZIndex(inkCanvasGraphics, 1);
                // Graphics editing is turned off so nothing on that layer is selected or drawn
                // while erasing.
                inkCanvasGraphics.EditingMode = InkCanvasEditingMode.None;
                inkCanvasNotes.EditingMode = InkCanvasEditingMode.EraseByPoint;
                // UseCustomCursor false lets the InkCanvas show its own eraser cursor instead of
                // the pen cursor set for Pencil.
                inkCanvasNotes.UseCustomCursor = false;
                // EraseByPoint removes only the parts of strokes the 40-unit ellipse passes over,
                // splitting strokes where it cuts through them.
                inkCanvasNotes.EraserShape = new EllipseStylusShape(40, 40);
            }
            this.pop_erase.IsOpen = false;
        }
        #endregion

        #region 操作按钮

        // Window窗体移动
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging on the window background moves the whole window; DragMove needs the left
            // button held, which a left-button-down handler guarantees.
            this.DragMove();
        }

        private void btn_min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 其他

        void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion
    }
}
