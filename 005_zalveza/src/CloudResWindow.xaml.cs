using System;
using System.Collections.Generic;
using System.Windows;
using zalveza.PublicClass;

namespace zalveza
{
    /// <summary>
    /// 云资源: cloud resources to preview (ResPreviewWindow), add to the favourites or open in
    /// TeachMain (resList, DialogResult true).
    /// </summary>
    public partial class CloudResWindow : Window
    {
        /// <summary>
        /// The resources to open.
        /// </summary>
        public List<ResourseInfo> resList = new List<ResourseInfo>();

        /// <summary>
        /// Number of resources added to the favourites, shown in txt_FavoritesCount.
        /// </summary>
        public int Favorites { get; set; }

        public CloudResWindow()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
