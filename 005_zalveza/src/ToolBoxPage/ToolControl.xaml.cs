/*
 * Shows one tool as a tile with its name and icon, built from either a JObject or a MyApp, which
 * is kept in Tag so event handlers can read the source back from the sender. Setting ImagePath
 * resolves the icon location and loads it, falling back to a bundled default image. IsOperational
 * switches the tile between a normal state that shows the name and an operational state that shows
 * the delete button and the open area. Clicking the icon or the tile's grid enters the operational
 * state and raises PicClick; the delete button, open area and icon double-click leave it and raise
 * DeleteClick or OpenClick.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using bbtPublic;
using bbtPublic.App.DAL;
namespace zalveza.ToolBoxPage
{
    /// <summary>
    /// ToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolControl : UserControl
    {
        /// <summary>
        /// All three delegates share the (object, EventArgs) shape, and each event is raised with
        /// this tile as the sender.
        /// </summary>
        public delegate void OpenClickEvent(Object sender, EventArgs e);
        public delegate void PicClickEventHandler(Object sender, EventArgs e);
        public delegate void DeleteClickEvent(Object sender, EventArgs e);
        private string _ImagePath;
        private bool _IsOperational = false;

        public ToolControl(JObject obj)
        {
            InitializeComponent();
            // Both "plugName" and "iconPath" keys must be present, since each value is read with
            // ToString.
            this.lblplugName.Text = obj["plugName"].ToString().Trim();
            // Assigning through the property rather than the field makes the icon load straight
            // away.
            ImagePath = obj["iconPath"].ToString();
            this.Tag = obj;
        }
        public ToolControl(MyApp mapp)
        {
            InitializeComponent();
            this.lblplugName.Text = mapp.plugName.ToString().Trim();
            ImagePath = mapp.iconPath.ToString();
            this.Tag = mapp;
        }
        public String ImagePath { 
            get { return _ImagePath; }
            set
            {
                try
                {
                    _ImagePath = value;
                    // Every "../" is removed, not just a leading one, so "../skin/a.png" becomes
                    // "skin/a.png" and then BaseDirectory + "skin/a.png".
                    _ImagePath = _ImagePath.Replace("../", "").ToString();
                    // The scheme is matched anywhere in the string, and any match is treated as a
                    // remote URL.
                    if (_ImagePath.Contains("http://") || _ImagePath.Contains("https://"))
                    {
                        // A remote icon that ServerHelper.IsPathExists reports as missing is
                        // replaced with the bundled default.
                        if (!ServerHelper.IsPathExists(_ImagePath))
                        {
                            _ImagePath = AppDomain.CurrentDomain.BaseDirectory + "skin/ToolBox/toolImage.png";
                        }
                    }
                    else
                    {
                        _ImagePath = AppDomain.CurrentDomain.BaseDirectory + _ImagePath;

                    }

                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(_ImagePath, System.UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    ImageBrush ib = new ImageBrush();
                    ib.ImageSource = bitmap;
                    // The one brush is assigned to all three brush properties, so the same image
                    // is used each time.
                    this.plugIcno.MyEnterBrush = ib;
                    this.plugIcno.MyMoverBrush = ib;
                    this.plugIcno.Background = ib;

                }
                catch (Exception )
                {
                    _ImagePath = AppDomain.CurrentDomain.BaseDirectory + "skin/ToolBox/toolImage.png";
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(_ImagePath, System.UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    ImageBrush ib = new ImageBrush();
                    ib.ImageSource = bitmap;
                    this.plugIcno.MyEnterBrush = ib;
                    this.plugIcno.MyMoverBrush = ib;
                    this.plugIcno.Background = ib;

                }


            }
        }
        public bool IsOperational {
            set {
                _IsOperational = value;
                // In the operational state the delete button and open area take the place of the
                // name label.
                if(_IsOperational) {
                    btnDelete.Visibility = Visibility.Visible;
                    grdOpen.Visibility = Visibility.Visible;
                    lblplugName.Visibility = Visibility.Hidden;
                } else {
                    btnDelete.Visibility = Visibility.Hidden;
                    grdOpen.Visibility = Visibility.Hidden;
                    // Resets the open area to the same grey that Grid_MouseLeave uses, clearing
                    // any hover colour left from the last visit.
                    grdOpen.Background = new SolidColorBrush(Color.FromRgb(131, 131, 131));
                    lblplugName.Visibility = Visibility.Visible;
                }
                
            }
            get {
                return _IsOperational;
            }
        }
        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        public event DeleteClickEvent DeleteClick;
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the operational state before notifying, so the tile is back to normal when
            // handlers run.
            IsOperational = false;
            if(DeleteClick != null) {
                this.DeleteClick(this, e);
            }
        }
        /// <summary>
        /// 打开事件
        /// </summary>
        public event OpenClickEvent OpenClick;
        private void Open_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsOperational = false;
            if(OpenClick != null) {
                this.OpenClick(this, e);
            }
        }
        private void plugIcno_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IsOperational = false;
            if (OpenClick != null)
            {
                this.OpenClick(this, e as MouseButtonEventArgs);
            }
        }


        /// <summary>
        /// 选中图片铆钉事件
        /// </summary>
        public event PicClickEventHandler PicClick;

        private void plugIcno_Click(object sender, RoutedEventArgs e)
        {
            // Only the icon click and the grid's left-button-down enter the operational state;
            // every other handler leaves it.
            IsOperational = true;
            if(PicClick != null) {
                this.PicClick(this, e);
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid g = sender as Grid;
            // Hovering turns the grid black, and leaving restores grey (131, 131, 131).
            g.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid g = sender as Grid;
            g.Background = new SolidColorBrush(Color.FromRgb(131, 131, 131));
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsOperational = true;
            if (PicClick != null)
            {
                this.PicClick(this, e);
            }
        }
    }
}
