namespace Azukeru
{
    /// <summary>
    /// HTTPリクエスト/レスポンスを記録するクラスです
    /// </summary>
    public class HttpRequestResponse
    {
        /// <summary>
        /// セッションID(X-FBS-Session-id)です
        /// </summary>
        public string HTTP_SESSION_ID { get; set; }

        /// <summary>
        /// アカウントIDです
        /// </summary>
        public string HTTP_LOGIN_ID { get; set; }

        /// <summary>
        /// 連携状態です(連携：1、未登録：0)
        /// </summary>
        public int HTTP_REGISTRATION { get; set; }

        /// <summary>
        /// 権限です
        /// </summary>
        public int HTTP_AUTHORITY { get; set; }

        /// <summary>
        /// ユーザ状態です
        /// </summary>
        public int HTTP_USER_STATUS { get; set; }

        /// <summary>
        /// 対象フォルダのファイルIDです(アップロード先、フォルダ作成の親、作成したフォルダ)
        /// </summary>
        public string HTTP_FILE_ID { get; set; }
    }
}
