namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public static class QRCodeMethod
    {
        /// <summary>
        /// フォルダ上の一時ファイル削除. Nothing in this program writes a temporary server
        /// database or other temporary file into a folder, so there is nothing to delete.
        /// </summary>
        public static void DeleteServerDB()
        {
        }
    }
}
