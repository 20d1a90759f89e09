/*
 * Holds the fields of one list entry, with change notification. Each property stores its value in
 * a private field and then raises PropertyChanged with its own name, so bound list items refresh.
 * Setters do no checks and raise the event even when the value is unchanged. CloudResWindow fills
 * instances from the server's JSON and sets LocalPath in OpenRes. Learners reads resName, toopTip
 * and isSent, and PictureViewer passes isLocalResource to its bars.
 */
using System.ComponentModel;
using System.Windows;

namespace zalveza.PublicClass
{
    /// <summary>
    /// A resource, lesson package, homework or guided learning shown in the lists of the client.
    /// Bound in XAML lists; every property raises PropertyChanged.
    /// </summary>
    public class ResourseInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The name passed must match the property name exactly, or bindings to it do not
                // refresh.
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private string _resId;
        /// <summary>Id of the resource (package id for a lesson package).</summary>
        public string resId
        {
            get { return _resId; }
            // Raised on every set, even when the same value is set again.
            set { _resId = value; OnPropertyChanged("resId"); }
        }

        private string _jjyResId;
        /// <summary>Platform (jyy) id of the resource.</summary>
        public string jjyResId
        {
            get { return _jjyResId; }
            // CloudResWindow fills this from the same ResId as resId.
            set { _jjyResId = value; OnPropertyChanged("jjyResId"); }
        }

        private string _resName;
        public string resName
        {
            get { return _resName; }
            set { _resName = value; OnPropertyChanged("resName"); }
        }

        private string _resExt;
        /// <summary>Extension, without the dot.</summary>
        public string resExt
        {
            get { return _resExt; }
            // OpenRes lowercases this and builds the cache name temp\<resId>.<ext> from it.
            set { _resExt = value; OnPropertyChanged("resExt"); }
        }

        private string _resSize;
        public string resSize
        {
            get { return _resSize; }
            // Kept as the server's text; it is not parsed into a number.
            set { _resSize = value; OnPropertyChanged("resSize"); }
        }

        private string _resType;
        /// <summary>Type: "1" courseware, "2" lesson plan, "3"/"4" material, "12" homework attachment, "20" guided learning ...</summary>
        public string resType
        {
            get { return _resType; }
            // CloudResWindow also stores its type code strings here for server types 1 to 4, and
            // the raw ResourceType text otherwise.
            set { _resType = value; OnPropertyChanged("resType"); }
        }

        private string _resourceFrom;
        public string resourceFrom
        {
            get { return _resourceFrom; }
            set { _resourceFrom = value; OnPropertyChanged("resourceFrom"); }
        }

        private string _DataSources;
        /// <summary>"yunpan" for a cloud-disk file.</summary>
        public string DataSources
        {
            get { return _DataSources; }
            set { _DataSources = value; OnPropertyChanged("DataSources"); }
        }

        private string _FileUrl;
        /// <summary>Download address (or local path of a local resource).</summary>
        public string FileUrl
        {
            get { return _FileUrl; }
            // For cloud files OpenRes appends "&…" query parameters to this address, so it must
            // already carry a query string.
            set { _FileUrl = value; OnPropertyChanged("FileUrl"); }
        }

        private string _LocalPath;
        /// <summary>Local copy, its backup and the temporary folder.</summary>
        public string LocalPath
        {
            get { return _LocalPath; }
            // For mp4, mp3 and wma, OpenRes sets this to FileUrl instead of a file path.
            set { _LocalPath = value; OnPropertyChanged("LocalPath"); }
        }

        private string _bakLocalPath;
        public string bakLocalPath
        {
            get { return _bakLocalPath; }
            // OpenRes sets "" when there is no backup, and a .pps path for ppt, pptx and dps; only
            // a non-empty value triggers the copy.
            set { _bakLocalPath = value; OnPropertyChanged("bakLocalPath"); }
        }

        private string _tmpPath;
        public string tmpPath
        {
            get { return _tmpPath; }
            set { _tmpPath = value; OnPropertyChanged("tmpPath"); }
        }

        private string _ImageUrl;
        /// <summary>Pictures shown in the lists.</summary>
        public string ImageUrl
        {
            get { return _ImageUrl; }
            // CloudResWindow sets this from ResourseHelper.loadImage with the extension.
            set { _ImageUrl = value; OnPropertyChanged("ImageUrl"); }
        }

        private string _ImageUrl_2;
        public string ImageUrl_2
        {
            get { return _ImageUrl_2; }
            set { _ImageUrl_2 = value; OnPropertyChanged("ImageUrl_2"); }
        }

        private string _imgPackageNormalSrc;
        /// <summary>Folder icons of a lesson package (closed, open).</summary>
        public string imgPackageNormalSrc
        {
            get { return _imgPackageNormalSrc; }
            set { _imgPackageNormalSrc = value; OnPropertyChanged("imgPackageNormalSrc"); }
        }

        private string _imgPackageSrc;
        public string imgPackageSrc
        {
            get { return _imgPackageSrc; }
            set { _imgPackageSrc = value; OnPropertyChanged("imgPackageSrc"); }
        }

        private string _toopTip;
        public string toopTip
        {
            get { return _toopTip; }
            // Learners shows and edits this as the guided-learning content.
            set { _toopTip = value; OnPropertyChanged("toopTip"); }
        }

        private string _CreateTime;
        /// <summary>"yyyy-MM-dd HH:mm".</summary>
        public string CreateTime
        {
            get { return _CreateTime; }
            // CloudResWindow copies the server's CreateTime text as it is, without reformatting.
            set { _CreateTime = value; OnPropertyChanged("CreateTime"); }
        }

        private string _likeCount;
        public string likeCount
        {
            get { return _likeCount; }
            // Filled from the server's PraiseCount as text.
            set { _likeCount = value; OnPropertyChanged("likeCount"); }
        }

        private string _isSent;
        /// <summary>"1" when the homework / guided learning has been sent.</summary>
        public string isSent
        {
            get { return _isSent; }
            // Learners compares with "1" exactly, and only that value makes the editor read-only.
            set { _isSent = value; OnPropertyChanged("isSent"); }
        }

        private string _isOpenLoaclPPT;
        /// <summary>File name (without extension) of a local PPT being opened.</summary>
        public string isOpenLoaclPPT
        {
            get { return _isOpenLoaclPPT; }
            set { _isOpenLoaclPPT = value; OnPropertyChanged("isOpenLoaclPPT"); }
        }

        private string _errorMsg;
        public string errorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; OnPropertyChanged("errorMsg"); }
        }

        private bool _isLocalResource;
        public bool isLocalResource
        {
            get { return _isLocalResource; }
            // PictureViewer passes this to each ViewTool it creates.
            set { _isLocalResource = value; OnPropertyChanged("isLocalResource"); }
        }

        private int _packageType;
        /// <summary>Package type: 0 normal, otherwise guided learning / exercises.</summary>
        public int packageType
        {
            get { return _packageType; }
            set { _packageType = value; OnPropertyChanged("packageType"); }
        }

        private int _progress;
        /// <summary>Upload / download progress, 0-100.</summary>
        public int progress
        {
            get { return _progress; }
            // Each change raises PropertyChanged, so a bound progress bar follows every step.
            set { _progress = value; OnPropertyChanged("progress"); }
        }

        private int _SerialNumber;
        /// <summary>Number of the homework (WORK_NO).</summary>
        public int SerialNumber
        {
            get { return _SerialNumber; }
            // Defaults to 0 until set.
            set { _SerialNumber = value; OnPropertyChanged("SerialNumber"); }
        }

        private int _succesNumber;
        /// <summary>Order of the items in the lists.</summary>
        public int succesNumber
        {
            get { return _succesNumber; }
            set { _succesNumber = value; OnPropertyChanged("succesNumber"); }
        }

        private Visibility _IsChosenVisible;
        /// <summary>Visibility of the list item's marks and buttons.</summary>
        public Visibility IsChosenVisible
        {
            // Visibility.Visible is the enum's default, so these visibility properties show their
            // elements until set otherwise.
            get { return _IsChosenVisible; }
            set { _IsChosenVisible = value; OnPropertyChanged("IsChosenVisible"); }
        }

        private Visibility _IsNomalVisible;
        public Visibility IsNomalVisible
        {
            get { return _IsNomalVisible; }
            set { _IsNomalVisible = value; OnPropertyChanged("IsNomalVisible"); }
        }

        private Visibility _delVisible;
        public Visibility delVisible
        {
            get { return _delVisible; }
            set { _delVisible = value; OnPropertyChanged("delVisible"); }
        }

        private Visibility _downVisible;
        public Visibility downVisible
        {
            get { return _downVisible; }
            set { _downVisible = value; OnPropertyChanged("downVisible"); }
        }
    }
}
