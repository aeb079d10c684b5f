/*
 * UriList chooses a server URL and HTTP company and service IDs from an integer service flag.
 * After that, a non-empty ServerURL application setting replaces the URL but leaves the IDs alone.
 * The static relative paths are meant to sit under uri_base, and those containing {0} need one
 * argument such as a folder or file ID. UsageInfo only stores four usage figures as strings and
 * does no parsing or checking.
 */
using System.Windows.Forms;
using Azukeru.Properties;
using System.IO.Compression;

namespace Azukeru
{
    /// <summary>
    /// UriList
    /// </summary>
    public class UriList
    {
        /// <summary>
        /// Only flags 1 and 2 have their own branch. Any other value, including 3 and 4, falls to
        /// the else branch and gets the same URL and IDs as flag 1.
        /// </summary>
        public UriList(int serviceFlag)
        {
            if (serviceFlag == SERVICE_NTTEAST_AZUKERU)
            {
                serverURL = URL_NTTEAST_AZUKERU_OFFICIAL;
                HTTP_COMPANY_ID = HTTP_COMPANY_ID_NTTEAST_AZUKERU_OFFICIAL;
                HTTP_SERVICE_ID = HTTP_SERVICE_ID_NTTEAST_AZUKERU_OFFICIAL;
            }
            else if (serviceFlag == SERVICE_NTTWEST_AZUKERU)
            {
                serverURL = URL_NTTWEST_AZUKERU_OFFICIAL;
                HTTP_COMPANY_ID = HTTP_COMPANY_ID_NTTWEST_AZUKERU_TEST;
                HTTP_SERVICE_ID = HTTP_SERVICE_ID_NTTWEST_AZUKERU_TEST;
            }
            else
            {
                serverURL = URL_NTTEAST_AZUKERU_OFFICIAL;
                HTTP_COMPANY_ID = HTTP_COMPANY_ID_NTTEAST_AZUKERU_OFFICIAL;
                HTTP_SERVICE_ID = HTTP_SERVICE_ID_NTTEAST_AZUKERU_OFFICIAL;
            }

            // 設定ファイルにサーバURLがあれば、それを使う(API とサムネイルの両方)
            if (!string.IsNullOrEmpty(Settings.Default.ServerURL))
            {
                // Only the URL is replaced. With flag 2 and a configured ServerURL, the second
                // server URL is dropped but the company and service IDs picked for flag 2 remain.
                serverURL = Settings.Default.ServerURL;
            }
        }

        // サービスフラグ
        static int SERVICE_NTTEAST_AZUKERU = 1;
        static int SERVICE_NTTWEST_AZUKERU = 2;
        static int SERVICE_NTTEAST_AZUKERUPRO = 3;
        static int SERVICE_NTTWEST_AZUKERUPRO = 4;
        

        // URL
        string URL_NTTEAST_AZUKERU_OFFICIAL = "https://www.azukeru.ntt-east.net";
        string URL_NTTWEST_AZUKERU_OFFICIAL = "https://www.azukeru.ntt-west.net";
        /// <summary>
        /// Public and writable. The built-in URLs end without a slash, while uri_base begins and
        /// ends with one, so the two join cleanly.
        /// </summary>
        public string serverURL;

        // HTTP ID
        string HTTP_COMPANY_ID_NTTEAST_AZUKERU_OFFICIAL = "YOUR_COMPANY_ID";
        string HTTP_SERVICE_ID_NTTEAST_AZUKERU_OFFICIAL = "YOUR_SERVICE_ID";
        string HTTP_COMPANY_ID_NTTWEST_AZUKERU_TEST = "YOUR_TEST_COMPANY_ID";
        string HTTP_SERVICE_ID_NTTWEST_AZUKERU_TEST = "YOUR_TEST_SERVICE_ID";

        /// <summary>
        /// Assigned only in the constructor, and always to one of the instance constants above.
        /// </summary>
        public string HTTP_COMPANY_ID;
        public string HTTP_SERVICE_ID;

        // URI base
        public static string uri_base = "/service/fbs/";

        // URI for services
        public static string uri_login = "login";
        public static string uri_logout = "login";
        public static string uri_defaultfolder = "defaultfolder";
        /// <summary>
        /// The {0} slot takes one argument; uri_folderList_root is the variant without it.
        /// </summary>
        public static string uri_folderList = "folder/{0}/list";
        public static string uri_folderList_root = "folder/list";
        public static string uri_fileDetail = "file/{0}";
        public static string uri_upload = "folder/{0}/upload";
        public static string uri_delete = "file/delete";
        public static string uri_moveTo = "folder/{0}/move_to";
        public static string uri_tag = "tag";
        public static string uri_folderCreate = "folder/{0}";
        public static string uri_usage = "usage";

        // ログインの際のサービスチェック用URL
        public static string uri_login_check = "login";

        // Default Folder Name
        public static string defaultFolderName = "やさしく名刺ファイリング PRO";
    }

    #region UsageInfo
    /// <summary>
    /// ユーザの使用状況情報
    /// </summary>
    public class UsageInfo
    {
        /// <summary>
        /// Every field stays null until its property is set.
        /// </summary>
        private string capacity;
        private string usedCapacity;
        private string freeSpace;
        private string usedRate;

        /// <summary>
        /// 契約容量
        /// </summary>
        public string USAGE_CAPACITY
        {
            get
            {
                return capacity;
            }
            set
            {
                capacity = value;
            }
        }

        /// <summary>
        /// 使用容量
        /// </summary>
        public string USAGE_USED_CAPACITY
        {
            get
            {
                return usedCapacity;
            }
            set
            {
                usedCapacity = value;
            }
        }

        /// <summary>
        /// 残り容量
        /// </summary>
        public string USAGE_FREE_SPACE
        {
            get
            {
                return freeSpace;
            }
            set
            {
                freeSpace = value;
            }
        }

        /// <summary>
        /// 使用率
        /// </summary>
        public string USAGE_USED_RATE
        {
            get
            {
                return usedRate;
            }
            set
            {
                usedRate = value;
            }
        }
    }
    #endregion
}
