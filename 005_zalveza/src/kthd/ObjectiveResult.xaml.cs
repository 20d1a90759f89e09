using System;
using System.Windows.Controls;
using zalveza.ResView;

namespace zalveza.kthd
{
    /// <summary>
    /// The result of an objective online quiz (answers per option against the standard answer),
    /// shown in a tab of TeachMain with an ink layer over it.
    /// </summary>
    public partial class ObjectiveResult : UserControl
    {
        public ToolLayer toolLayer;

        public ObjectiveResult(string examId, string standardAnswer, TeachMain teachMain)
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
