namespace bbtPublic
{
    /// <summary>A file being opened, uploaded or shared: local copy, upload answer and platform ids.</summary>
    public class ResInfo
    {
        /// <summary>Id of the resource on the platform.</summary>
        public string fileKey { get; set; }
        public string fileName { get; set; }
        public string fileExt { get; set; }
        public string fileSize { get; set; }
        public string fileUrl { get; set; }
        public string IconUrl { get; set; }
        /// <summary>Folder, path and backup path of the local copy.</summary>
        public string FilesPath { get; set; }
        public string localPath { get; set; }
        public string localPath_bak { get; set; }
        /// <summary>Platform (jyy) id of the resource.</summary>
        public string parentId { get; set; }
        public string resourceType { get; set; }
        public string resourceFrom { get; set; }
        public string DataSources { get; set; }
        public string resSrc { get; set; }
        /// <summary>Upload result.</summary>
        public bool IsDownload { get; set; }
        public string errorMsg { get; set; }
    }
}
