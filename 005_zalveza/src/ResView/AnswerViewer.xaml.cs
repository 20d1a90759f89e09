using System;
using System.Collections.Generic;
using System.Windows.Controls;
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

        /// <summary>
        /// resInfo.resId is the exam id.
        /// </summary>
        public AnswerViewer(ResourseInfo resInfo, TeachMain teachMain)
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
