/*
 * Sends requests to one HTTP service through HttpWebRequest and returns a StateList code from each
 * call: login, session check, logout, folder and tag listing, multipart file upload, file
 * deletion, folder creation and usage lookup. SetLogPath must be called first, because every
 * request method writes to the log before doing anything else. Login stores the session id from a
 * response header, and later calls send it back. LoginCheck and Logout replace it with whatever
 * their own response carries. HTTP_FILE_ID in the shared requestResponse object sets the target
 * for FileUpload, GetUsage and CreateFolder, and CreateFolder replaces it with the id the server
 * returns. Only FileUpload retries; the other methods map a failure once to a server error code,
 * TIMEOUT, CONNECT_FAILED or UNKNOWN.
 */
namespace Azukeru
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Cache;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// HTTP通信を行うクラスです
    /// </summary>
    public class UploadClient : IDisposable
    {
        /// <summary>
        /// HttpWebRequestです
        /// </summary>
        private HttpWebRequest webreq;

        /// <summary>
        /// HttpWebResponseです
        /// </summary>
        private HttpWebResponse webres;

        /// <summary>
        /// キャッシュを無効にするためのポリシーです
        /// </summary>
        private HttpRequestCachePolicy noCachePolicy;

        /// <summary>
        /// ストリームです
        /// </summary>
        private Stream reqStream;

        /// <summary>
        /// ストリームリーダです
        /// </summary>
        private StreamReader streamReader;

        /// <summary>
        /// ファイルストリームです
        /// </summary>
        private FileStream fileStream;

        /// <summary>
        /// 文字列結合用のインスタンスです
        /// </summary>
        private StringBuilder sb;

        /// <summary>
        /// エンコードモードです
        /// </summary>
        private Encoding enc = Encoding.UTF8;

        /// <summary>
        /// HTTPリクエスト/レスポンスを記録するクラスです
        /// </summary>
        private HttpRequestResponse requestResponse;

        /// <summary>
        /// 使用状況情報を記録するクラスです
        /// </summary>
        private UsageInfo usageInfo;

        /// <summary>
        /// URL一覧を保持するクラスです
        /// </summary>
        private UriList uriList;

        /// <summary>
        /// 通信エラーコードを格納する変数です
        /// </summary>
        private int errorCode;

        /// <summary>
        /// ログを書き出すクラスのインスタンスです
        /// </summary>
        private LogWriter logWriter;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="serviceFlag">URL一覧を取得する際に利用する変数です</param>
        public UploadClient(int serviceFlag)
        {
            // The log writer is not created here. SetLogPath must run before any request method,
            // because each one writes to logWriter first and would hit a null reference otherwise.
            this.requestResponse = new HttpRequestResponse();
            // These holders are created once and kept for the client's whole life. The request
            // methods write into them, and the GetInstance_ accessors hand out these same objects.
            this.usageInfo = new UsageInfo();
            // serviceFlag goes straight to UriList. Every request reads the server address and the
            // company and service header values from that object.
            this.uriList = new UriList(serviceFlag);
        }

        /// <summary>
        /// ログの保存先を指定するメソッドです
        /// </summary>
        /// <param name="csvPath">ログ書き込み先のパスです</param>
        public void SetLogPath(string csvPath)
        {
            // ログの保存先とファイル名を指定する
            this.logWriter = new LogWriter(csvPath, "uploadLog.txt");
        }

        /// <summary>
        /// ログの書き出し先解放用
        /// </summary>
        public void DisposeLogPath()
        {
            // Needs an earlier SetLogPath, since logWriter is null until then. The field still
            // points at the released writer afterwards; only SetLogPath replaces it with a new
            // one.
            this.logWriter.Dispose();
        }

        /// <summary>
        /// RequestResponseのインスタンスを返します
        /// </summary>
        /// <returns>ApRequest Instance</returns>
        public HttpRequestResponse GetInstance_HttpRequestResponse()
        {
            // Returns the live object, not a copy. Session id, login fields and HTTP_FILE_ID
            // written by later calls show up in it. Setting HTTP_FILE_ID through it changes where
            // FileUpload, GetUsage and CreateFolder send their requests.
            return this.requestResponse;
        }

        /// <summary>
        /// UsageInfoのインスタンスを返します
        /// </summary>
        /// <returns>ApUsageInfo Instance</returns>
        public UsageInfo GetInstance_UsageInfo()
        {
            // The same object GetUsage fills. Its four values change only when a GetUsage call
            // reaches the end of its XML parsing.
            return this.usageInfo;
        }

        /// <summary>
        /// ログイン処理です
        /// </summary>
        /// <param name="iD">ログインID</param>
        /// <param name="password">ログインパスワード</param>
        /// <returns>通信結果を表します</returns>
        public int Login(string iD, string password)
        {
            // Each request method writes this separator line first, so each call's entries start
            // on a marked block in the log.
            this.logWriter.AddLog("*********************************************\n");

            // URL および Method を決める
            string parameterUri = string.Format("{0}{1}", UriList.uri_base, UriList.uri_login);
            // The full address is the server address from UriList plus the base path and the login
            // path. Only the path part is written to the log.
            string requestUri = uriList.serverURL + parameterUri;
            string method = "POST";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            // Cleared so that webres never refers to a previous call's response while this request
            // is running.
            this.webres = null;

            try
            {
                // ServicePointManager.SecurityProtocol is process-wide. This forces TLS 1.2 for
                // every later HttpWebRequest in the process, and each method sets it again before
                // creating its request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                // Timeout is in milliseconds: 20000 means 20 seconds to get the response. Login,
                // LoginCheck and Logout use this shorter limit; listing, upload and the other
                // calls use 100 seconds.
                webreq.Timeout = 20000;
                // NoCacheNoStore sends the request to the server every time and keeps the reply
                // out of the local cache.
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "application/x-www-form-urlencoded";
                // The company and service headers go with every request. Their values come from
                // the UriList built from serviceFlag.
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                // Both values are percent-escaped so that '&', '=' or spaces cannot split the form
                // fields, and null becomes an empty value. Example: id "a b" and password "x&y"
                // give "login_id=a%20b&password=x%26y".
                string parameter = string.Format("login_id={0}&password={1}", Uri.EscapeDataString(iD ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty));
                // ContentLength must equal this UTF-8 byte count, which differs from the character
                // count once any non-ASCII text is present.
                byte[] byteData = enc.GetBytes(parameter);

                if (byteData != null && byteData.Length > 0)
                {
                    webreq.ContentLength = byteData.Length;
                }

                // The body must be written and the stream closed before GetResponse, which
                // completes the request and waits for the reply.
                this.reqStream = webreq.GetRequestStream();
                this.reqStream.Write(byteData, 0, byteData.Length);
                this.reqStream.Close();

                // HttpWebRequest throws WebException for error statuses such as 4xx and 5xx. So
                // the catch below handles both HTTP errors and network failures, and the code
                // after this line runs only for a successful status.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                // Later requests send this stored value back in X-FBS-Session-id. If the response
                // has no such header, Get returns null and those requests go out without a session
                // header.
                this.requestResponse.HTTP_SESSION_ID = this.webres.Headers.Get("X-FBS-Session-id");
                // Only "********" or an empty string is logged, never the session value itself.
                logWriter.AddLog("SESSION_ID:\n" + (this.requestResponse.HTTP_SESSION_ID != null ? "********" : string.Empty));

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                // 実行結果を出力(Boby)
                StreamReader sr = new StreamReader((this.webres.GetResponseStream()), enc);
                // The whole body is read into memory, logged, and then parsed as XML below.
                string responseBody = sr.ReadToEnd();
                logWriter.AddLog(string.Format("Body:\n" + responseBody));
                // Closing the reader also closes the response stream, which lets the kept-alive
                // connection be reused.
                sr.Close();

                // GetElementsByTagName matches at any depth and [0] takes the first match. A
                // missing element gives null, and non-numeric text makes int.Parse throw. A
                // malformed body throws XmlException. None of these is a WebException, so they
                // leave Login uncaught, with the session id already stored.
                XmlDocument xml = new XmlDocument();

                // xmlを読み込み
                xml.LoadXml(responseBody);

                // account_idを取得
                XmlNodeList xmlNodeList = xml.GetElementsByTagName("account_id");

                // テキストを取得して表示
                this.requestResponse.HTTP_LOGIN_ID = xmlNodeList[0].InnerText;

                // registrationを取得
                xmlNodeList = xml.GetElementsByTagName("registration");

                // テキストを取得して表示
                this.requestResponse.HTTP_REGISTRATION = int.Parse(xmlNodeList[0].InnerText);

                // authorityを取得
                xmlNodeList = xml.GetElementsByTagName("authority");

                // テキストを取得して表示
                this.requestResponse.HTTP_AUTHORITY = int.Parse(xmlNodeList[0].InnerText);

                // user_statusを取得
                xmlNodeList = xml.GetElementsByTagName("user_status");

                // テキストを取得して表示
                this.requestResponse.HTTP_USER_STATUS = int.Parse(xmlNodeList[0].InnerText);
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                // ProtocolError means the server answered with an error status, so e.Response
                // holds that reply and its headers. The other statuses handled below have no reply
                // to read.
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    // UNKNOWN is returned when the server's error reply has no X-FBS-Error-Code
                    // header.
                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        // The header text is returned unchanged as the result, so the caller gets
                        // the server's own number. Non-numeric header text throws FormatException
                        // out of this catch block.
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    // Closes the error reply so its connection is released.
                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    // No response arrived within the 20-second Timeout.
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    // Every other status, for example name resolution, refused connection or
                    // certificate failure, is reported as CONNECT_FAILED.
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // Returning here skips "Connect Success". Fields in requestResponse from an
                // earlier successful Login stay as they were.
                return this.errorCode;
            }

            // Reached only when the request and all four XML reads succeeded. The registration
            // check below decides between the two success codes: 0 gives NOT_REGISTRATION, and any
            // other parsed value, e.g. 1 or 5, gives SUCCESS.
            this.logWriter.AddLog("Connect Success\n");

            // Registrationの値をチェックし「還元：1」「未登録：0」のパターンで返す
            if (this.requestResponse.HTTP_REGISTRATION == 0)
            {
                // Not Linked
                return StateList.NOT_REGISTRATION;
            }
            else
            {
                // Linked
                return StateList.SUCCESS;
            }
        }

        /// <summary>
        /// ログインチェック処理です
        /// </summary>
        /// <returns>Statusで返ってきた値</returns>
        public int LoginCheck()
        {
            // GET without a body, carrying the stored session id so the server can judge whether
            // the session is still valid.
            this.logWriter.AddLog("*********************************************\n");

            // URL および Method を決める
            string parameterUri = string.Format("{0}{1}", UriList.uri_base, UriList.uri_login_check);
            // Built the same way as in Login: server address, base path, then the check path.
            string requestUri = uriList.serverURL + parameterUri;
            string method = "GET";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            // Reset so that the catch block never sees a response left over from an earlier call.
            this.webres = null;

            try
            {
                // Same process-wide TLS 1.2 setting as in Login, applied before the request object
                // is created.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                // Same 20-second limit as Login and Logout.
                webreq.Timeout = 20000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "application/x-www-form-urlencoded";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                // The session header is added only when an earlier call stored an id. Without it,
                // the request reaches the server with no session at all.
                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                // Any non-success status jumps to the catch block, so the session id below is
                // replaced only on success.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                // Overwrites the stored id with this reply's header. A reply without the header
                // sets it to null. Example: Login stored an id and this reply has no
                // X-FBS-Session-id, so every following request goes without a session header.
                this.requestResponse.HTTP_SESSION_ID = this.webres.Headers.Get("X-FBS-Session-id");

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                // 実行結果を出力(Boby)
                StreamReader sr = new StreamReader((this.webres.GetResponseStream()), enc);
                // The body is only logged; nothing from it is parsed or stored.
                string responseBody = sr.ReadToEnd();
                logWriter.AddLog(string.Format("Body:\n" + responseBody));
                sr.Close();
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                // Error handling matches Login: the server's error code if present, otherwise
                // UNKNOWN, TIMEOUT or CONNECT_FAILED.
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        // Returned exactly as the server sent it, so callers compare it against
                        // StateList values themselves.
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // Returns before the success log line. The stored session id is unchanged on this
                // path.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS here only means the server returned a success status for the check.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// ログアウト処理です
        /// </summary>
        /// <returns>Statusで返ってきた値</returns>
        public int Logout()
        {
            // DELETE request without a body; the session to end is named only by the
            // X-FBS-Session-id header.
            this.logWriter.AddLog("*********************************************\n");

            // URL および Method を決める
            string parameterUri = string.Format("{0}{1}", UriList.uri_base, UriList.uri_logout);
            string requestUri = uriList.serverURL + parameterUri;
            // The method string is sent as the HTTP verb and also written to the log.
            string method = "DELETE";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                webreq.Timeout = 20000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "application/x-www-form-urlencoded";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    // Without a stored id, the server receives a logout with no session header.
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                // The response is awaited before the stored id is touched, so a failed logout
                // leaves the old id in place.
                this.webres = (HttpWebResponse)webreq.GetResponse();

                // After a successful logout, the stored id becomes whatever this reply carries, or
                // null if the header is absent.
                this.requestResponse.HTTP_SESSION_ID = this.webres.Headers.Get("X-FBS-Session-id");

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                // 実行結果を出力(Boby)
                StreamReader sr = new StreamReader((this.webres.GetResponseStream()), enc);
                string responseBody = sr.ReadToEnd();
                logWriter.AddLog(string.Format("Body:\n" + responseBody));
                // Closing the reader releases the response stream; the body has already been
                // logged.
                sr.Close();
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    // Releases the error reply before the method returns its code.
                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // On failure the caller gets the code, and the previous session id is still
                // stored.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS reflects only the HTTP status of the DELETE request.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// ファイル一覧取得処理です
        /// </summary>
        /// <param name="root">最上位階層かどうか判断する値</param>
        /// <param name="fileID">ファイルID</param>
        /// <param name="offsetValue">検索位置の開始位置</param>
        /// <param name="kindParam">取得するファイル情報</param>
        /// <returns>Statusで返ってきた値</returns>
        public int GetFolderListExtend(bool root, string fileID, int offsetValue, string kindParam)
        {
            // Lists one page of entries, with 100 per request and a starting position chosen by
            // the caller.
            this.logWriter.AddLog("*********************************************\n");

            // リクエスト情報の設定
            string orderby = "asc";
            string sortby = "name";
            string limit = "100";
            // offsetValue is written as a plain decimal number, e.g. 200 becomes "offset=200".
            string offset = offsetValue.ToString();
            // kindParam is appended without escaping, so it has to be URL-safe already.
            string kind = kindParam;

            // Produces a query such as "order_by=asc&sort_by=name&limit=100&offset=200&kind=X", in
            // this fixed field order.
            this.sb = new StringBuilder();
            sb.Append(string.Format("order_by={0}", orderby));
            sb.Append("&");
            sb.Append(string.Format("sort_by={0}", sortby));
            sb.Append("&");
            sb.Append(string.Format("limit={0}", limit));
            sb.Append("&");
            sb.Append(string.Format("offset={0}", offset));
            sb.Append("&");
            sb.Append(string.Format("kind={0}", kind));

            string parameter = sb.ToString();

            // URL および Method を決める
            this.sb = new StringBuilder();
            sb.Append(UriList.uri_base);
            // When root is true, the root listing path is used and fileID is ignored.
            if (root)
            {
                sb.Append(string.Format(UriList.uri_folderList_root));
            }
            else
            {
                // fileID fills the format placeholder in UriList.uri_folderList and is not
                // escaped.
                sb.Append(string.Format(UriList.uri_folderList, fileID));
            }

            // The query follows the path after '?'. The logged path includes the query, so the log
            // shows the paging values.
            sb.Append("?");
            sb.Append(parameter);

            string parameterUri = sb.ToString();
            // Example shape: server address + base path + folder path + "?order_by=asc&...".
            string requestUri = uriList.serverURL + parameterUri;
            string method = "GET";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            // Cleared before the request so the error path only sees this call's response.
            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                // 100000 ms = 100 seconds for the response. ReadWriteTimeout below applies the
                // same limit to reading the body stream.
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "text/xml";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                // The session id from Login is needed here; without it the request is sent with no
                // session header.
                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                // Error statuses throw into the catch block, so the listing body below is read
                // only for a success status.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                string count = this.webres.Headers.Get("X-FBS-Result-Count");

                // 実行結果を出力(Boby)
                this.reqStream = this.webres.GetResponseStream();
                this.streamReader = new StreamReader(this.reqStream, this.enc);

                // The whole body is read as UTF-8 text into one string. No XML is parsed here;
                // parsing is left to whoever reads FoderListResponseBody.
                string result = this.streamReader.ReadToEnd();
                this.logWriter.AddLog(string.Format("Body:\n" + result));
                this.streamReader.Close();

                // The stored body is replaced only on success. After a failure, the property still
                // holds the body of the last successful listing from either list method.
                this.FoderListResponseBody = result;
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // The failure code is returned and FoderListResponseBody is left unchanged.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS tells the caller that FoderListResponseBody now holds this call's reply.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// ファイル一覧取得処理です
        /// </summary>
        /// <param name="root">最上位階層かどうか判断する値</param>
        /// <param name="fileID">ファイルID</param>
        /// <param name="kindParam">取得するファイル情報</param>
        /// <returns>Statusで返ってきた値</returns>
        public int GetFolderList(bool root, string fileID, string kindParam)
        {
            // Same request as GetFolderListExtend, except that limit and offset are fixed instead
            // of paged by the caller.
            this.logWriter.AddLog("*********************************************\n");

            // リクエスト情報の設定
            string orderby = "asc";
            string sortby = "name";
            // Sends "limit=0" and "offset=0". This differs from GetFolderListExtend's "limit=100"
            // and caller-given offset; nothing else in the query changes.
            string limit = "0";
            string offset = "0";
            string kind = kindParam;

            this.sb = new StringBuilder();
            sb.Append(string.Format("order_by={0}", orderby));
            sb.Append("&");
            sb.Append(string.Format("sort_by={0}", sortby));
            sb.Append("&");
            sb.Append(string.Format("limit={0}", limit));
            sb.Append("&");
            sb.Append(string.Format("offset={0}", offset));
            sb.Append("&");
            // kind is again appended as given, so any reserved characters must already be escaped
            // by the caller.
            sb.Append(string.Format("kind={0}", kind));

            string parameter = sb.ToString();

            // URL および Method を決める
            this.sb = new StringBuilder();
            sb.Append(UriList.uri_base);
            // root chooses the root path; otherwise fileID is substituted into the folder path
            // pattern.
            if (root)
            {
                sb.Append(string.Format(UriList.uri_folderList_root));
            }
            else
            {
                sb.Append(string.Format(UriList.uri_folderList, fileID));
            }

            sb.Append("?");
            sb.Append(parameter);

            string parameterUri = sb.ToString();
            // The request address combines the server address, the built path and the query. Only
            // the path and query are logged.
            string requestUri = uriList.serverURL + parameterUri;
            string method = "GET";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                // Timeout and ReadWriteTimeout are both 100 seconds, the same limits as
                // GetFolderListExtend.
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "text/xml";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                // The session id from the last call that stored one is sent here.
                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                string count = this.webres.Headers.Get("X-FBS-Result-Count");

                // 実行結果を出力(Boby)
                this.reqStream = this.webres.GetResponseStream();
                this.streamReader = new StreamReader(this.reqStream, this.enc);

                // Read fully before closing, because closing the reader also closes the response
                // stream.
                string result = this.streamReader.ReadToEnd();
                this.logWriter.AddLog(string.Format("Body:\n" + result));
                this.streamReader.Close();

                // Shares the property with GetFolderListExtend, so it holds whichever listing
                // succeeded last.
                this.FoderListResponseBody = result;
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    // The error reply is closed after its headers have been logged.
                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // Returns without changing FoderListResponseBody.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // On SUCCESS, FoderListResponseBody holds this call's full response text.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// 受け取ったフォルダ一覧情報を取得します
        /// </summary>
        public string FoderListResponseBody
        {
            // Raw response text, set by GetFolderList and GetFolderListExtend only after a
            // successful request. It is null until the first successful listing.
            get;
            set;
        }

        /// <summary>
        /// ファイルアップロード処理です
        /// </summary>
        /// <param name="filePath">選択されたアップロードファイルへのパスです</param>
        /// <param name="tags">アップロード時の付与するタグ情報が入った配列です</param>
        /// <returns>Statusで返ってきた値</returns>
        public int FileUpload(string filePath, string[] tags)
        {
            // Sends one file as multipart/form-data. Failed attempts are retried, up to four
            // attempts in all.
            this.logWriter.AddLog("*********************************************\n");
            // Counts retries already made. The catch block retries while this is below 3, so the
            // attempts are the first try plus three more.
            int retryCount = 0;

            string parameterUri;
            string requestUri;
            string method;
            while(true)
            { 
                // The target comes from HTTP_FILE_ID, e.g. the id CreateFolder stored, and is read
                // again on every attempt.
                parameterUri = string.Format(UriList.uri_upload, this.requestResponse.HTTP_FILE_ID);
                requestUri = UriList.uri_base + parameterUri;
                // Only the path, without the server address, is written to the log.
                string requestUri_total = uriList.serverURL + requestUri;
                method = "POST";
                // The tick count serves as the multipart boundary and changes per attempt.
                // Example: 123456 gives the boundary "123456" and the delimiter line "--123456".
                int startTime = Environment.TickCount;
                string tickcount = startTime.ToString();

                string paramdelimiter = string.Format("--{0}", tickcount);
                string separater = "\r\n";
                // Only the file name, not its directory, goes into the form part's filename field.
                string filename = Path.GetFileName(filePath);

                this.logWriter.AddLog(string.Format("method: {0}", method));
                this.logWriter.AddLog(string.Format("uri: {0}", requestUri));

                // Reset on each attempt, so the catch block sees only this attempt's reply.
                this.webres = null;
                string result;

                try
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    this.webreq = (HttpWebRequest)WebRequest.Create(requestUri_total);
                    webreq.Method = method;
                    webreq.ProtocolVersion = HttpVersion.Version11;
                    webreq.KeepAlive = true;
                    // 100 seconds each for the response and for stream reads and writes. A failed
                    // attempt can therefore take up to this long before the 15-second wait.
                    webreq.Timeout = 100000;
                    webreq.ReadWriteTimeout = 100000;
                    webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                    // The boundary here has no leading dashes; the body lines below add "--" in
                    // front of it, as multipart requires.
                    webreq.ContentType = "multipart/form-data; boundary=" + tickcount;
                    // Add is used because each attempt builds a new request object, so headers are
                    // not duplicated across retries.
                    webreq.Headers.Add("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                    webreq.Headers.Add("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                    if (this.requestResponse.HTTP_SESSION_ID != null)
                    {
                        this.webreq.Headers.Add("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                    }

                    // Opening a missing or locked file throws an IOException, which is handled by
                    // the IOException catch and returns UNKNOWN without retrying.
                    this.fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                    // The file size in bytes is sent as a header as well as being counted in
                    // ContentLength below.
                    webreq.Headers.Add("X-FBS-File-Size", this.fileStream.Length.ToString());
                    string headerLog = webreq.Headers.ToString();
                    // The logged header text has the session value replaced by "********", so only
                    // the other headers appear in the log.
                    if (!string.IsNullOrEmpty(this.requestResponse.HTTP_SESSION_ID))
                    {
                        headerLog = headerLog.Replace(this.requestResponse.HTTP_SESSION_ID, "********");
                    }

                    this.logWriter.AddLog(headerLog);

                    string HEADER = "";
                    {

                        // Builds the file part's header, e.g. "--123456\r\nContent-Disposition:
                        // form-data; name=\"upload_file\"; filename=\"a.txt\"\r\n\r\n". The blank
                        // line separates the part header from the file bytes.
                        this.sb = new StringBuilder();
                        this.sb.Append(paramdelimiter);
                        this.sb.Append(separater);
                        this.sb.Append("Content-Disposition: form-data; ");
                        this.sb.Append("name=\"upload_file\"; ");
                        this.sb.Append(string.Format("filename=\"{0}\"", filename));
                        this.sb.Append(separater);
                        this.sb.Append(separater);
                        

                        HEADER = this.sb.ToString();
                    }

                    // バイトデータを取得するための変数を定義
                    byte[] postHeader = this.enc.GetBytes(HEADER);

                    // A single CRLF that ends the file bytes before the next delimiter.
                    HEADER = separater;
                    byte[] preFooter = this.enc.GetBytes(HEADER);
                    
                    // Each tag becomes its own "tag[]" part with delimiter, header, blank line,
                    // value and CRLF. An empty array adds nothing, and a null array throws before
                    // anything is sent.
                    this.sb = new StringBuilder();
                    /* tag */
                    for (int i = 0; i < tags.Length; i++)
                    {
                        this.sb.Append(paramdelimiter);
                        this.sb.Append(separater);
                        this.sb.Append("Content-Disposition: form-data; ");
                        this.sb.Append("name=\"tag[]\"; ");
                        this.sb.Append(separater);
                        this.sb.Append(separater);
                        this.sb.Append(tags[i]);
                        this.sb.Append(separater);
                    }

                    HEADER = this.sb.ToString();
                    byte[] postContentType = this.enc.GetBytes(HEADER);

                    // Closing delimiter with trailing "--", e.g. "--123456--\r\n", marking the end
                    // of the multipart body.
                    HEADER = paramdelimiter + "--" + separater;
                    byte[] postFooter = this.enc.GetBytes(HEADER);

                    // Must equal the exact number of bytes written below. Example: a 90-byte part
                    // header, a 10000-byte file, 2 for the CRLF, 0 for no tags and 12 for the
                    // footer give 10104.
                    webreq.ContentLength = postHeader.Length + this.fileStream.Length + preFooter.Length + postContentType.Length + postFooter.Length;

                    // The pieces are written in the same order their lengths were summed: part
                    // header, file bytes, CRLF, tag parts, footer.
                    using (this.reqStream = webreq.GetRequestStream())
                    {
                        this.reqStream.Write(postHeader, 0, postHeader.Length);
                        // The part header is logged as text, but the file content itself is never
                        // logged.
                        string HEADERSTR = Encoding.UTF8.GetString(postHeader); logWriter.AddLog(HEADERSTR);

                        // fileをstreamに書き込む
                        byte[] buf = new byte[1024 * 4];
                        int size = 0;
                        while ((size = this.fileStream.Read(buf, 0, buf.Length)) != 0)
                        {
                            this.reqStream.Write(buf, 0, size);
                        }

                        // The file is closed once its bytes are sent. The finally block closes it
                        // again, which covers attempts that fail earlier.
                        this.fileStream.Close();

                        string PREFOOTERSTR = Encoding.UTF8.GetString(preFooter); logWriter.AddLog(PREFOOTERSTR);
                        this.reqStream.Write(preFooter, 0, preFooter.Length);

                        // tagをstreamに書き込む
                        this.reqStream.Write(postContentType, 0, postContentType.Length);
                        // Tag parts are logged after they are written, in the same order as the
                        // body.
                        string TAGSTR = Encoding.UTF8.GetString(postContentType); logWriter.AddLog(TAGSTR);

                        // フッタをストリームに書き込む
                        this.reqStream.Write(postFooter, 0, postFooter.Length);
                        string FOOTERSTR = Encoding.UTF8.GetString(postFooter); logWriter.AddLog(FOOTERSTR);

                        // The request stream is closed before GetResponse, which completes sending
                        // and waits for the reply.
                        this.reqStream.Close();
                    }

                    // Error statuses throw here and go to the retry logic in the WebException
                    // catch.
                    this.webres = (HttpWebResponse)this.webreq.GetResponse();

                    // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                    this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                    // 実行結果を出力(Boby)
                    StreamReader sr = new StreamReader((this.webres.GetResponseStream()), this.enc);
                    // The upload reply is only logged; nothing from it is stored.
                    result = sr.ReadToEnd();
                    this.logWriter.AddLog(string.Format("Body:\n" + result));
                    sr.Close();
                }
                catch (WebException e)
                {
                    this.logWriter.AddLog("Connect Failed\n");
                    // After three retries, the fourth failure is classified like every other
                    // method's error and returned.
                    if(retryCount >= 3)
                    { 
                        if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                        {
                            // 失敗した要求の応答に含まれるステータスコードを取得
                            this.webres = (HttpWebResponse)e.Response;

                            // 実行結果を出力(ステータスコード)
                            this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                            this.errorCode = StateList.UNKNOWN;

                            if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                            {
                                // The server's numeric code becomes the return value once retries
                                // are used up.
                                this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                            }

                            // エラー番号
                            this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                            // エラー内容
                            this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                            this.webres.Close();
                        }
                        else if (e.Status == WebExceptionStatus.Timeout)
                        {
                            this.errorCode = StateList.TIMEOUT;
                            this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                        }
                        else
                        {
                            this.errorCode = StateList.CONNECT_FAILED;

                            // エラー番号
                            this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                        }

                        // Returns only after the last attempt; earlier failures leave no code
                        // behind.
                        return this.errorCode;
                    }
                    else
                    {
                        // Each failed attempt's error reply, if any, is closed before retrying so
                        // its connection is released.
                        e.Response?.Close();
                        retryCount++;
                        // Waits 15 seconds (15000 ms) before the next attempt. With three retries
                        // that is up to 45 seconds of waiting in total, on top of the request
                        // timeouts.
                        System.Threading.Thread.Sleep(15000);
                        continue;
                    }
                }
                catch (IOException e)
                {
                    // I/O failures, such as a missing file or a broken stream, are logged with
                    // their message and return UNKNOWN at once, with no retry.
                    this.logWriter.AddLog(string.Format("IOException: {0}\n", e.Message));

                    this.errorCode = StateList.UNKNOWN;

                    return this.errorCode;
                }
                finally
                {
                    // Runs after every attempt, including retries and returns, so the file is
                    // never left open between attempts.
                    this.fileStream?.Close();
                }

                // Reached only after a successful attempt, and it ends the retry loop.
                break;
            }
            // SUCCESS means the server accepted the upload with a success status on some attempt.
            this.logWriter.AddLog("Connect Success\n");

            return StateList.SUCCESS;
        }

        /// <summary>
        /// ファイル削除処理です
        /// </summary>
        /// <param name="fileID">ファイルID</param>
        /// <returns>Statusで返ってきた値</returns>
        public int FileDelete(string[] fileID)
        {
            // Deletes one or more files in a single POST, listing their ids in a form body.
            this.logWriter.AddLog("*********************************************\n");

            this.sb = new StringBuilder();
            sb.Append(UriList.uri_base);
            sb.Append(UriList.uri_delete);
            string parameterUri = sb.ToString();
            string requestUri = uriList.serverURL + parameterUri;
            // POST rather than DELETE, with the ids carried in the body.
            string method = "POST";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                // 100 seconds each for the response and for stream operations.
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;

                webreq.ContentType = "application/x-www-form-urlencoded";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    // The session id stored by the last call that set one is sent here.
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                this.sb = new StringBuilder();
                // Builds "file_id[]=a&file_id[]=b" for ids "a" and "b", with '&' only between
                // entries. The ids are not escaped, and an empty array gives an empty body.
                for (int i = 0; i < fileID.Length; i++)
                {
                    sb.Append("file_id[]");
                    sb.Append("=");
                    sb.Append(string.Format("{0}", fileID[i]));
                    if (i != (fileID.Length - 1))
                    {
                        sb.Append("&");
                    }
                }

                string parameter = sb.ToString();

                // バイトデータを取得するための変数を定義
                byte[] byteData = enc.GetBytes(parameter);

                // バイトデータを変換するための変数を定義
                parameter = enc.GetString(byteData, 0, byteData.Length);

                this.logWriter.AddLog(parameter);

                // The body is written and closed before GetResponse sends the request.
                this.reqStream = webreq.GetRequestStream();
                this.reqStream.Write(byteData, 0, byteData.Length);
                this.reqStream.Close();

                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));
                // The success reply is closed without reading its body. Only the status line is
                // logged.
                this.webres.Close();
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                // Error replies are handled the same way as in the other request methods.
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // The failure code is returned; no stored state is changed by this method.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS reflects only the status of the delete request.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// タグ情報取得処理です
        /// </summary>
        /// <returns>Statusで返ってきた値</returns>
        public int GetTagList()
        {
            // Fetches the tag list with a fixed query and no kind filter.
            this.logWriter.AddLog("*********************************************\n");

            // リクエスト情報の設定
            string orderby = "asc";
            string sortby = "name";
            // Fixed "limit=0" and "offset=0", the same values GetFolderList uses.
            string limit = "0";
            string offset = "0";

            this.sb = new StringBuilder();
            sb.Append(string.Format("order_by={0}", orderby));
            sb.Append("&");
            sb.Append(string.Format("sort_by={0}", sortby));
            sb.Append("&");
            sb.Append(string.Format("limit={0}", limit));
            sb.Append("&");
            sb.Append(string.Format("offset={0}", offset));

            // Gives "order_by=asc&sort_by=name&limit=0&offset=0".
            string parameter = sb.ToString();

            this.sb = new StringBuilder();
            sb.Append(UriList.uri_base);
            sb.Append(UriList.uri_tag);
            sb.Append("?");
            sb.Append(parameter);

            string parameterUri = sb.ToString();
            string requestUri = uriList.serverURL + parameterUri;
            string method = "GET";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            this.webres = null;
            // Unlike the other methods, the request reference is cleared here too, before a new
            // one is created.
            this.webreq = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                // No ContentType is set for this GET; only the company, service and session
                // headers are added.
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                // Error statuses throw into the catch block before the body is read.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)webres.StatusCode, this.webres.StatusDescription));

                string count = this.webres.Headers.Get("X-FBS-Result-Count");

                // 実行結果を出力(Boby)
                this.reqStream = this.webres.GetResponseStream();
                this.streamReader = new StreamReader(this.reqStream, this.enc);

                // The full body is kept as text; nothing in it is parsed here.
                string result = this.streamReader.ReadToEnd();
                this.logWriter.AddLog(string.Format("Body:\n" + result));
                this.streamReader.Close();

                // Replaced only on success. After a failure, TagListResponseBody keeps the
                // previous successful reply.
                this.TagListResponseBody = result;
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // Returns without touching TagListResponseBody.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            return StateList.SUCCESS;
        }

        /// <summary>
        /// 受け取ったタグ一覧情報を取得します
        /// </summary>
        public string TagListResponseBody
        {
            // Raw tag list reply, set only by a successful GetTagList. It is null until then.
            get;
            set;
        }

        /// <summary>
        /// フォルダ作成処理です
        /// </summary>
        /// <param name="folderName">作成したフォルダ名</param>
        /// <returns>Statusで返ってきた値</returns>
        public int CreateFolder(string folderName)
        {
            // Creates a folder under the current HTTP_FILE_ID and then makes the new folder the
            // current target.
            this.logWriter.AddLog("*********************************************\n");

            // URL および Method を決める
            this.sb = new StringBuilder();
            sb.Append(UriList.uri_base);
            // The parent is the stored HTTP_FILE_ID, filled into the folder-create path pattern.
            sb.Append(string.Format(UriList.uri_folderCreate, this.requestResponse.HTTP_FILE_ID));
            string parameterUri = sb.ToString();
            string requestUri = uriList.serverURL + parameterUri;
            string method = "POST";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            this.logWriter.AddLog(string.Format("uri: {0}", parameterUri));

            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                webreq.ContentType = "application/x-www-form-urlencoded";
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                this.sb = new StringBuilder();
                sb.Append("folder_name");
                sb.Append("=");
                // The name is percent-escaped as UTF-8, e.g. "a b" becomes "folder_name=a%20b",
                // and null is sent as an empty name.
                sb.Append(Uri.EscapeDataString(folderName ?? string.Empty));

                string parameter = sb.ToString();

                // バイトデータを取得するための変数を定義
                byte[] byteData = enc.GetBytes(parameter);

                // バイトデータを変換するための変数を定義
                parameter = enc.GetString(byteData, 0, byteData.Length);

                // Logs the escaped form body as it is sent.
                this.logWriter.AddLog(parameter);

                this.reqStream = webreq.GetRequestStream();
                this.reqStream.Write(byteData, 0, byteData.Length);
                this.reqStream.Close();

                // Error statuses jump to the catch block, leaving HTTP_FILE_ID unchanged.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                string count = this.webres.Headers.Get("X-FBS-Result-Count");

                // 実行結果を出力(Boby)
                this.reqStream = this.webres.GetResponseStream();
                this.streamReader = new StreamReader(this.reqStream, this.enc);

                // The reply is read fully and logged before XML parsing.
                string responseBody = this.streamReader.ReadToEnd();
                this.logWriter.AddLog(string.Format("Body:\n" + responseBody));
                this.streamReader.Close();

                // The first file_id element in the reply replaces HTTP_FILE_ID. Example: the
                // stored id is "10" and the reply has file_id "11", so later uploads, usage
                // lookups and folder creations use "11". A missing element or bad XML throws an
                // exception that is not caught here.
                XmlDocument xml = new XmlDocument();

                // xmlを読み込み
                xml.LoadXml(responseBody);

                // file_idを取得
                XmlNodeList xmlNodeList = xml.GetElementsByTagName("file_id");

                // テキストを取得して表示
                this.requestResponse.HTTP_FILE_ID = xmlNodeList[0].InnerText;
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // On failure the parent id stays the current target.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS means HTTP_FILE_ID now names the newly created folder.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// 使用量情報を取得する処理です
        /// </summary>
        /// <returns>Statusで返ってきた値</returns>
        public int GetUsage()
        {
            // Reads capacity figures for the current HTTP_FILE_ID and stores them in usageInfo.
            this.logWriter.AddLog("*********************************************\n");

            // URL および Method を決める
            string parameterUri = string.Format(UriList.uri_usage, this.requestResponse.HTTP_FILE_ID);
            string requestUri = UriList.uri_base + parameterUri;
            string requestUri_total = uriList.serverURL + requestUri;
            string method = "GET";

            this.logWriter.AddLog(string.Format("method: {0}", method));
            // Only the path, without the server address, is logged.
            this.logWriter.AddLog(string.Format("uri: {0}", requestUri));

            this.webres = null;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                this.webreq = (HttpWebRequest)WebRequest.Create(requestUri_total);
                webreq.Method = method;
                webreq.ProtocolVersion = HttpVersion.Version11;
                webreq.KeepAlive = true;
                webreq.Timeout = 100000;
                webreq.ReadWriteTimeout = 100000;
                webreq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                webreq.Headers.Set("X-FBS-Company-id", this.uriList.HTTP_COMPANY_ID);
                webreq.Headers.Set("X-FBS-Service-id", this.uriList.HTTP_SERVICE_ID);

                // The stored session id is sent when present.
                if (this.requestResponse.HTTP_SESSION_ID != null)
                {
                    this.webreq.Headers.Set("X-FBS-Session-id", this.requestResponse.HTTP_SESSION_ID);
                }

                // Error statuses throw into the catch block, so usageInfo keeps its previous
                // values.
                this.webres = (HttpWebResponse)this.webreq.GetResponse();

                // Webリソースのリクエストで、実際にアクセスされたURIを取得する
                this.logWriter.AddLog(string.Format("通信先: " + this.webres.ResponseUri));

                // 実行結果を出力(ステータスコード)
                this.logWriter.AddLog(string.Format("Status Code: HTTP/{0} {1}/{2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusDescription));

                // 実行結果を出力(Boby)
                StreamReader sr = new StreamReader((this.webres.GetResponseStream()), enc);
                string responseBody = sr.ReadToEnd();
                this.logWriter.AddLog(string.Format("Body:\n" + responseBody));
                sr.Close();

                // Each of the four values is stored as its raw element text, with no number
                // conversion. A missing element throws an exception that is not caught here, which
                // can leave usageInfo partly updated.
                XmlDocument xml = new XmlDocument();

                // xmlを読み込み
                xml.LoadXml(responseBody);

                // capacityを取得
                XmlNodeList xmlNodeList = xml.GetElementsByTagName("capacity");

                // テキストを取得して表示
                this.usageInfo.USAGE_CAPACITY = xmlNodeList[0].InnerText;

                // used_capacityを取得
                xmlNodeList = xml.GetElementsByTagName("used_capacity");

                // テキストを取得して表示
                this.usageInfo.USAGE_USED_CAPACITY = xmlNodeList[0].InnerText;

                // free_spaceを取得
                xmlNodeList = xml.GetElementsByTagName("free_space");

                // テキストを取得して表示
                this.usageInfo.USAGE_FREE_SPACE = xmlNodeList[0].InnerText;

                // used_rateを取得
                xmlNodeList = xml.GetElementsByTagName("used_rate");

                // テキストを取得して表示
                this.usageInfo.USAGE_USED_RATE = xmlNodeList[0].InnerText;
            }
            catch (WebException e)
            {
                this.logWriter.AddLog("Connect Failed\n");
                if (e.Status == WebExceptionStatus.ProtocolError) // ステータスコード取得可能
                {
                    // 失敗した要求の応答に含まれるステータスコードを取得
                    this.webres = (HttpWebResponse)e.Response;

                    // 実行結果を出力(ステータスコード)
                    this.logWriter.AddLog(string.Format("HTTP/{0} {1} {2}", this.webres.ProtocolVersion, (int)this.webres.StatusCode, this.webres.StatusCode));

                    this.errorCode = StateList.UNKNOWN;

                    if (this.webres.Headers.Get("X-FBS-Error-Code") != null)
                    {
                        this.errorCode = int.Parse(this.webres.Headers.Get("X-FBS-Error-Code"));
                    }

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.webres.Headers.Get("X-FBS-Error-Code")));

                    // エラー内容
                    this.logWriter.AddLog(string.Format("Error-String: {0}", this.webres.Headers.Get("X-FBS-Error-String")));

                    this.webres.Close();
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    this.errorCode = StateList.TIMEOUT;
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }
                else
                {
                    this.errorCode = StateList.CONNECT_FAILED;

                    // エラー番号
                    this.logWriter.AddLog(string.Format("Error-Code: {0}", this.errorCode));
                }

                // Returns the failure code, with usageInfo unchanged by this call.
                return this.errorCode;
            }

            this.logWriter.AddLog("Connect Success\n");

            // SUCCESS means all four usage values were read from this reply.
            return StateList.SUCCESS;
        }

        /// <summary>
        /// リソース解放処理です
        /// </summary>
        public void Dispose()
        {
            // Only suppresses finalization and closes no stream or response. The log writer is
            // released separately through DisposeLogPath.
            GC.SuppressFinalize(this);
        }
    }
}
