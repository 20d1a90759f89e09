/*
 * Static update settings and the check that decides whether an update is needed. UpdateBaseUrl and
 * UpdateINI_URL are built from ServerConfig.ServerAddress. checkVersion reads the product version
 * of zalveza.exe and stores a "V"-prefixed form in BBTPublic.bbtVersion. It then calls
 * getServerVersion, which reads updateconfig.xml and takes the version from a setupfile element
 * and the size from a file element. checkVersion returns true only when the server version is
 * strictly newer than the local file version. serverVersion stays set afterwards, and
 * UpdateProcess uses it to name the file it downloads.
 */
using System.Xml;
using System;
using System.Diagnostics;
using bbtPublic;

namespace zalveza
{
    public class UpdateThread
    {
        //软件更新服务器地址
        public static string UpdateBaseUrl { get { return ServerConfig.ServerAddress + "/shangk/update/"; } }
        //软件更新配置文件下载地址
        public static string UpdateINI_URL { get { return UpdateBaseUrl + "updateconfig.xml"; } }
        /// <summary>
        /// Starts empty, and is replaced by each checkVersion call with the value from
        /// getServerVersion, which may be null.
        /// </summary>
        private static string _serverVersion = "";
        private static string _fileSize;
        private static string _localVersion;
        public static string serverVersion
        {
            get { return _serverVersion; }
            set { _serverVersion = value; }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        public static string fileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        /// <summary>
        /// 本地程序版本
        /// </summary>
        public static string localVersion
        {
            get { return _localVersion; }
            set { _localVersion = value; }
        }

        public static bool checkVersion()
        {
            string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
            LogText logTxt = new LogText(logPath);
            try
            {
                FileVersionInfo ff = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "zalveza.exe");
                // For product version 2.1.0 this gives "V2.1", and for 2.1.3 it gives "V2.1.3". A
                // zero build part is left out.
                string localVersion = "V" + string.Format("{0}.{1}{2}", ff.ProductMajorPart, ff.ProductMinorPart, ff.ProductBuildPart != 0 ? "." + ff.ProductBuildPart : "");
                BBTPublic.bbtVersion = localVersion;
                //获取服务端版本
                serverVersion = getServerVersion();
                // Covers both getServerVersion failing (null) and the XML having no setupfile
                // element ("").
                if (string.IsNullOrEmpty(serverVersion))
                {
                    return false;
                }
                logTxt.LogWriter("当前程序版本：" + ff.FileVersion, false);

                // A server value that Version cannot parse, such as one with a "V" prefix, throws
                // and ends in the catch below, returning false.
                Version versionServer = new Version(serverVersion);
                Version versionLocal = new Version(ff.FileVersion);

                //返回值为-1：第一版本早于第二版本。
                //返回值为0：两个版本相同。
                //返回值为1：第一版本晚于第二版本。
                int benddiff = versionServer.CompareTo(versionLocal);
                if (benddiff == 0 || benddiff == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                logTxt.ErrWriter(ex);
                return false;
            }
        }
        /// <summary>
        /// 获取服务器端配置文件中设置的版本号和文件大小
        /// </summary>
        /// <returns>服务器上的版本号，获取失败时返回null</returns>
        public static string getServerVersion()
        {
            string logPath = System.DateTime.Now.ToString("yyyy-MM-dd");
            LogText logTxt = new LogText(logPath);
            string version = "";
            XmlReader reader = null;
            try
            {
                logTxt.LogWriter("开始检测服务器端软件版本...", false);

                XmlReaderSettings settings = new XmlReaderSettings();
                // A document that contains a DTD throws here, and the method returns null.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                reader = XmlReader.Create(UpdateINI_URL, settings);
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Attribute:
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);
                            }
                            break;
                        case XmlNodeType.Element:
                            // If several setupfile elements occur, the last one read sets the
                            // version.
                            if (reader.Name == "setupfile")
                            {
                                version = reader.GetAttribute("version");
                                logTxt.LogWriter("服务器端版本：" + version, false);
                            }

                            if (reader.Name == "file")
                            {
                                // fileSize is set here as a side effect, apart from the returned
                                // version.
                                fileSize = reader.GetAttribute("size");
                            }

                            break;
                    }
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // A failed read still closes the reader and its HTTP stream.
                if (reader != null)
                {
                    reader.Close();
                }
                logTxt.ErrWriter(ex);
                return null;
            }
            // Returns "" when no setupfile element was found, and null when that element has no
            // version attribute.
            return version;
        }
    }
}
