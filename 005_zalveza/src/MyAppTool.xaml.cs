using System;
using System.Windows;
using bbtPublic.App.DAL;
using zalveza.ToolBoxPage;

namespace zalveza
{
    /// <summary>
    /// The tools of the window named by from ("备课"); DialogResult true with isOpenHDDT true means
    /// the answer-card quiz was chosen, otherwise screen recording.
    /// </summary>
    public partial class MyAppTool : Window
    {
        /// <summary>
        /// True when the quiz (互动答题) was chosen.
        /// </summary>
        public bool isOpenHDDT;

        public MyAppTool(string from)
        {
            InitializeComponent();
            foreach (string name in new[] { "互动答题", "教学录屏" })
            {
                MyApp app = new MyApp();
                app.plugName = name;
                app.iconPath = "skin/ToolBox/toolImage.png";
                ToolControl tool = new ToolControl(app);
                tool.PicClick += Tool_Click;
                wpTools.Children.Add(tool);
            }
        }

        private void Tool_Click(object sender, EventArgs e)
        {
            isOpenHDDT = ((MyApp)((ToolControl)sender).Tag).plugName == "互动答题";
            DialogResult = true;
        }
    }
}
