/*
 * Shows the current and total PowerPoint page counts from BBTPublic as "current/total" in a small
 * window linked to a TeachMain.
 */
using System.Windows;

namespace zalveza.ResView
{
    /// <summary>
    /// ppt_YM.xaml 的交互逻辑
    /// </summary>
    public partial class ppt_YM : Window
    {
        public ppt_YM(TeachMain teachMain)
        {
            InitializeComponent();
            this.teachMain = teachMain;
            // The label is filled once here, so later page changes do not update it from this
            // class.
            YM.Content = bbtPublic.BBTPublic.pptNowYm + "/" + bbtPublic.BBTPublic.pptAllYm;
        }

        /// <summary>
        /// 当前父窗体
        /// </summary>
        public TeachMain teachMain { get; set; }
    }
}
