using System.Windows;

namespace zalveza
{
    /// <summary>
    /// Saves and appraises the lesson package packId (BeikeMain's btnSavePackRes_Click); DialogResult
    /// true when it was saved.
    /// </summary>
    public partial class ResAppraise : Window
    {
        private string packId;

        public ResAppraise(string packId)
        {
            InitializeComponent();
            this.packId = packId;
        }
    }
}
