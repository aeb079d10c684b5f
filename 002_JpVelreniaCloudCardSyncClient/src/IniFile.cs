/*
 * Reads and writes values in one INI file through the Windows profile-string functions of
 * kernel32, either by section and key through the indexer or with a default the caller supplies.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public class IniFile
    {
        string filePath;

        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedstring, int nSize, string lpFileName);
        [DllImport("kernel32.dll")]
        private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpstring, string lpFileName);

        public IniFile(string filePath)
        {
            this.filePath = filePath;
        }
        // キー名を指定してアクセス出来るように、インデクサーにします
        public string this[string section, string key]
        {
            get
            {
                // 読み出し
                StringBuilder retVal = new StringBuilder(256);
                // The buffer capacity of 256 caps a read at 255 characters, and a missing key or
                // file yields the empty-string default.
                GetPrivateProfileString(section, key, string.Empty, retVal, retVal.Capacity, filePath);
                return retVal.ToString();
            }
            set
            {
                // 書き込み
                WritePrivateProfileString(section, key, value, filePath);
            }
        }

        public string GetValue(string section, string key, string defaultvalue)
        {
            StringBuilder retVal = new StringBuilder(256);
            // This is the same read as the indexer getter, but a missing key returns defaultvalue
            // instead of an empty string.
            GetPrivateProfileString(section, key, defaultvalue, retVal, retVal.Capacity, filePath);
            return retVal.ToString();
        }
    }
}
