/*
 * Posts a score and a text appraisal for one lesson package to the server's SavePackAppraise
 * address. The window closes with DialogResult true only on a code 200 reply; otherwise it shows a
 * retry alert and stays open.
 */
using System.Windows;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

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

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The score is the selected index plus one, so the first entry sends 1 and the fifth
            // sends 5. The text is escaped so that an & or = typed by the user cannot split the
            // form fields.
            string json = new ServerHelper().PostData_test(ServerConfig.ServerAddress + "/SavePackAppraise",
                "packageId=" + packId + "&score=" + (cmbScore.SelectedIndex + 1) + "&content=" + System.Uri.EscapeDataString(tbContent.Text));
            // A reply of "01" is not parsed and, like any code other than 200, leads to the alert.
            JObject jo = json == "01" ? null : JObject.Parse(json);
            if (jo != null && "200".Equals(jo["code"].ToString().Trim()))
                DialogResult = true;
            else
                Alert.Show("保存失败，请重试！", this);
        }
    }
}
