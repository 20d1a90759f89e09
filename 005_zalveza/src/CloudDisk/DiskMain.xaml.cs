/*
 * Cloud-disk view for the current textbook. Window_Loaded fetches the volume's chapter tree
 * synchronously on the UI thread, and AddChapters nests the flat chapter array and selects the
 * saved chapter. Each selection replaces grdPage's content with a new PackageResPage for that
 * chapter id; the page receives this window, whose bkMain it can use.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using bbtPublic;
using Newtonsoft.Json.Linq;
using zalveza.mycontrol;

namespace zalveza.CloudDisk
{
    /// <summary>
    /// 云盘: the chapters of the current textbook and, for the chosen chapter, the user's packages
    /// (PackageResPage), downloaded through bkMain's transfer list.
    /// </summary>
    public partial class DiskMain : Window
    {
        public BeikeMain bkMain { get; set; }

        public DiskMain(BeikeMain bkMain)
        {
            InitializeComponent();
            this.bkMain = bkMain;
        }

        /// <summary>
        /// Loads the chapter tree of the current textbook and selects the current chapter.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string volumeId = LoginInfo.CourseInfo["volumeId"].ToString();
            Json paramJson = new Json();
            paramJson.Add("volumeId", volumeId);
            Json json = new Json();
            json.Add("StreamingNo", DateTime.Now.ToString("yyyyMMddhhmmss"));
            json.Add("TimeStamp", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            json.Add("Params", paramJson);
            json.Add("AppId", BBTPublic.APPID_2);
            json.Add("Source", BBTPublic.APPID_Type);

            string result = new ServerHelper().PostData(ServerConfig.SERVER_GETCOURSETREE_URL, json);
            // A reply of "01" counts as failure and is not parsed; any other text must be JSON.
            JObject jo = result == "01" ? null : JObject.Parse(result);
            if (jo == null || jo["Status"].ToString() != "0")
            {
                Alert.Show("获取目录树失败！", this);
                return;
            }
            // Top-level chapters are those whose ParentId is the volume id. The saved articleId is
            // passed down so the matching node can be selected wherever it sits.
            AddChapters(treeView.Items, (JArray)jo["Result"], volumeId, LoginInfo.CourseInfo["articleId"].ToString());
        }

        /// <summary>
        /// Adds the chapters whose ParentId is parentId, each with its own children.
        /// </summary>
        private void AddChapters(ItemCollection items, JArray chapters, string parentId, string articleId)
        {
            foreach (JObject item in chapters)
            {
                if (item["ParentId"].ToString() == parentId)
                {
                    TreeViewItem node = new TreeViewItem { Header = item["CourseListName"].ToString(), Tag = item["CourseListId"].ToString(), IsExpanded = true };
                    items.Add(node);
                    // The children are added before the node is checked, so the match can be at
                    // any depth; ids here have no prefix, unlike BeikeMain's tree.
                    AddChapters(node.Items, chapters, node.Tag.ToString(), articleId);
                    if (node.Tag.ToString() == articleId)
                    {
                        // Selecting the node raises treeView_SelectedItemChanged, which opens that
                        // chapter's packages without any click.
                        node.IsSelected = true;
                    }
                }
            }
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem node = e.NewValue as TreeViewItem;
            if (node == null)
                return;
            // Cleared first so that grdPage holds only the page of the chapter just chosen.
            grdPage.Children.Clear();
            grdPage.Children.Add(new PackageResPage(this, node.Tag.ToString()));
        }
    }
}
