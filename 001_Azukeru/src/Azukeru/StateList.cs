namespace Azukeru
{
    /// <summary>
    /// 処理結果コードです
    /// </summary>
    /// <remarks>
    /// サーバのエラーは X-FBS-Error-Code の値がそのまま結果コードになるため、
    /// このクラスのコードはサーバが返さない 0 と負の値にしています。
    /// 結果コードはプロセスの終了コードにもなります。
    /// </remarks>
    public static class StateList
    {
        /// <summary>成功</summary>
        public const int SUCCESS = 0;

        /// <summary>起動引数がない</summary>
        public const int INVALID_COMMAND_PARAM = -1;

        /// <summary>エラーコードのないエラー応答、読めないファイル、転送処理中の例外</summary>
        public const int UNKNOWN = -2;

        /// <summary>通信タイムアウト</summary>
        public const int TIMEOUT = -3;

        /// <summary>サーバに接続できない</summary>
        public const int CONNECT_FAILED = -4;

        /// <summary>サービス未登録のアカウント</summary>
        public const int NOT_REGISTRATION = -5;

        /// <summary>タグの入力誤り(空のタグ)</summary>
        public const int INVALID_TAG = -6;
    }

    /// <summary>
    /// メッセージを表示する処理の段階です
    /// </summary>
    public enum PhaseList
    {
        LOGIN,
        FOLDER_LIST,
        TAG,
        UPLOAD,
        CREATE_FOLDER,
    }
}
