using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using zalveza.kthd;
using zalveza.PublicClass;

namespace zalveza.ResView
{
    /// <summary>
    /// The subjective answers of an online quiz, one page (and one ink layer) per answer, shown in a
    /// tab of TeachMain.
    /// </summary>
    public partial class AnswerViewer : UserControl
    {
        public ToolLayer toolLayer;
        public ViewTool ViewTool_Left;
        public ViewTool ViewTool_Right;
        /// <summary>One ink layer per answer page.</summary>
        public List<InkCanvas> listCanvas;
        /// <summary>Index of the answer page on show.</summary>
        public int selectIndex;
        private ResourseInfo resInfo;
        private TeachMain teachMain;
        private JArray answers;

        /// <summary>
        /// resInfo.resId is the exam id.
        /// </summary>
        public AnswerViewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            this.resInfo = resInfo;
            this.teachMain = teachMain;
        }

        /// <summary>
        /// Loads the answers (GetPadExamResult) and puts up the tool layer and page bars; listCanvas
        /// is set last, as TeachMain takes a null listCanvas for "not ready". No answer: one empty page.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (listCanvas != null) return;
            answers = ObjectiveResult.GetAnswers(resInfo.resId);
            toolLayer = ObjectiveResult.NewToolLayer(teachMain);
            ViewTool_Left = NewViewTool("Left", 30);
            ViewTool_Right = NewViewTool("Right", teachMain.border_res.RenderSize.Width + 10 - ViewTool_Left.Width);
            List<InkCanvas> canvases = new List<InkCanvas>();
            for (int i = 0; i < Math.Max(1, answers.Count); i++)
            {
                InkCanvas canvas = new InkCanvas { Background = Brushes.Transparent };
                canvas.StrokeCollected += teachMain.inkCanv_StrokeCollected;
                canvas.StrokeErasing += teachMain.inkCanv_StrokeErasing;
                canvas.StrokeErased += teachMain.inkCanv_StrokeErased;
                canvases.Add(canvas);
            }
            listCanvas = canvases;
            ShowPage(0);
            teachMain.tabControl_SelectionChanged(this, null);
        }

        /// <summary>A page bar (ButtonVisible is not called: it shows only the page buttons).</summary>
        private ViewTool NewViewTool(string position, double left)
        {
            ViewTool tool = new ViewTool();
            tool.PositionTag = position;
            tool.OwnerName = "AnswerViewer";
            tool.Left = left;
            tool.Top = teachMain.border_res.RenderSize.Height - 25 - tool.Height;
            tool.Owner = toolLayer;
            tool.PreClick += (s, e) => { if (selectIndex > 0) ShowPage(selectIndex - 1); };
            tool.NextClick += (s, e) => { if (selectIndex < listCanvas.Count - 1) ShowPage(selectIndex + 1); };
            tool.Show();
            return tool;
        }

        /// <summary>Shows answer page index: the student, the answer (a picture when it is an address, else text) and its ink layer.</summary>
        private void ShowPage(int index)
        {
            selectIndex = index;
            if (answers.Count > 0)
            {
                string answer = answers[index]["answer"].ToString();
                tbTitle.Text = (index + 1) + "/" + answers.Count + "  " + ObjectiveResult.StudentName(answers[index]["studentId"].ToString());
                pageContent.Content = Uri.IsWellFormedUriString(answer, UriKind.Absolute)
                    ? (object)new Image { Source = new BitmapImage(new Uri(answer)) }
                    : new TextBlock { Text = answer, FontSize = 24, TextWrapping = TextWrapping.Wrap };
            }
            InkCanvas canvas = listCanvas[index];
            toolLayer.border_blackboard.Child = canvas;
            toolLayer.InitCanvas(canvas, HandWritingClass.PanColor, HandWritingClass.PenThickness, teachMain.drawMode);
            teachMain.inkCanv = canvas;
        }
    }
}
