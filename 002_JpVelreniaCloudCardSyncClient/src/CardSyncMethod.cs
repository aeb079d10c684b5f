/*
 * Talks to a cloud card-sync service over HTTP and rewrites card blobs in a local OleDb table.
 * URLs are built by appending a "service/..." path to the static base address. The methods that
 * send requests create their own HttpClientHandler and HttpClient with a three-minute timeout and
 * the default proxy carrying the static proxy credentials, then wrap the status in a Response,
 * adding the body only on 200 where they read one. The login methods hand back the handler's
 * CookieContainer, and later calls take that container as their cookies argument so the session
 * travels with them. GetCard and GetCardRecord fetch full diff lists and turn the JSON into typed
 * lists, the post methods send a CardAll as multipart XML, and AddImage puts an image file into a
 * card's blob in M_CARD_INFO and writes the blob back.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public partial class CardSyncMethod
    {
        // HTTP requestの場合にUser-Agentに指定するプロダクト
        static string user_agent = "YMFP_SYNC_CLIENT_Windows/1.0.0";
        /// <summary>
        /// Read once, during type initialization, so a later change to the stored base address
        /// takes effect only in a new process. Every URL is this value followed by "service/...",
        /// so it must end with a slash; a base of "x" would give "xservice/login".
        /// </summary>
        static string baseaddress = MainDBConnectionMethod.GetRegistryKeyBaseaddress();
        /// <summary>
        /// Given to the default proxy on each request these methods send; they are read when the
        /// request is built, so values set before a call apply to it.
        /// </summary>
        public static string proxy_account = "";
        public static string proxy_password = "";

        /// <summary>
        /// Its Kind is Unspecified, and DateTime subtraction compares ticks only, so GetUnixTime
        /// must convert its argument to UTC first for the difference to count from the UTC epoch.
        /// </summary>
        private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        static System.Net.Security.RemoteCertificateValidationCallback certificateValidationCallback;

        /// <summary>
        /// Sends an authenticated GET to service/m_newsyncid/ with the session cookies; on 200 the
        /// body text comes back in Content, otherwise only the status code.
        /// </summary>
        public static async Task<Response> GetNewSyncId(System.Net.CookieContainer cookies)
        {
            var uri = new Uri(baseaddress + "service/m_newsyncid/");

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                // A request running past three minutes is cancelled; that cancellation is not one
                // of the caught exception types and reaches the caller unchanged.
                client.Timeout = TimeSpan.FromMinutes(3);

                // Only GetNewSyncId and GetSyncVersion set this User-Agent; the other requests in
                // this class go out with the client's default headers.
                client.DefaultRequestHeaders.Add("User-Agent", CardSyncMethod.user_agent);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                // The credentials are set on the object returned by WebRequest.DefaultWebProxy,
                // not on a proxy created for this handler.
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                try
                {
                    // Must be assigned before GetAsync, because HttpClientHandler throws
                    // InvalidOperationException if its properties change after a request has
                    // started. A null container makes the setter throw ArgumentNullException,
                    // which is not caught here.
                    handler.CookieContainer = cookies;

                    var response = await client.GetAsync(uri);
                    // The body is read for every status, but only a 200 keeps it; any other status
                    // returns a Response with Content unset.
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode,
                            Content = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    // None of the three catch blocks handles anything: each passes the exception
                    // on, so callers must catch network and request failures themselves.
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤 API:require_version検索
        /// </summary>
        public static async Task<Response> GetSyncVersion()
        {
            // Same shape as GetNewSyncId but sends no cookies, so it can be called before login.
            var uri = new Uri(baseaddress + "service/require_version/");

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                client.DefaultRequestHeaders.Add("User-Agent", CardSyncMethod.user_agent);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                try
                {
                    var response = await client.GetAsync(uri);
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode,
                            Content = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤へのログイン。
        /// </summary>
        public static async Task<Response> LoginPostAsync(string user, string pass)
        {
            // Posts the form fields user and token to service/login and returns the status
            // together with the handler's cookie container; the response body is not read.
            string post_address = baseaddress + "service/login";
            var uri = new Uri(post_address);

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);
                
                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                // The password goes out under the field name "token". FormUrlEncodedContent
                // encodes each value, so "a b" is sent as a+b and "x&y" as x%26y.
                var dict = new Dictionary<string, string>();
                dict.Add("user", user);
                dict.Add("token", pass);
                var formData = new System.Net.Http.FormUrlEncodedContent(dict);

                try
                {
                    var response = await client.PostAsync(post_address, formData);

                    var res = new Response();
                    res.StatusCode = response.StatusCode;
                    // The handler kept each cookie the server set during login in its default
                    // CookieContainer. The container object outlives the disposed handler and is
                    // what later calls pass back as cookies.
                    res.Cookies = handler.CookieContainer;

                    return res;
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤へのサブユーザーログイン。
        /// </summary>
        public static async Task<Response> LoginPostAsync(string groupname, string subuser, string pass)
        {
            // Sub-user variant: groupname, subuser and token go to the same service/login endpoint
            // as the two-argument overload, and the cookie container is returned in the same way.
            string post_address = baseaddress + "service/login";
            var uri = new Uri(post_address);

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                var dict = new Dictionary<string, string>();
                dict.Add("groupname", groupname);
                dict.Add("subuser", subuser);
                dict.Add("token", pass);
                var formData = new System.Net.Http.FormUrlEncodedContent(dict);

                try
                {
                    var response = await client.PostAsync(post_address, formData);

                    var res = new Response();
                    res.StatusCode = response.StatusCode;
                    res.Cookies = handler.CookieContainer;

                    return res;
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤へのログアウト。
        /// </summary>
        public static Response LogoutGetAsync(System.Net.CookieContainer cookies)
        {
            // Synchronous despite the Async suffix: the GET is waited on with .Result, blocking
            // the calling thread until the logout answer arrives or the three-minute timeout
            // expires.
            string get_address = baseaddress + "service/logout";

            using (var client = new HttpClientHandler())
            using (var http_client = new HttpClient(client))
            {
                http_client.Timeout = TimeSpan.FromMinutes(3);

                client.Proxy = WebRequest.DefaultWebProxy;
                client.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);

                try
                {
                    // A null cookies argument makes this setter throw ArgumentNullException; then
                    // no request is sent and a new, empty Response is returned.
                    client.CookieContainer = cookies;
                }
                catch (ArgumentNullException)
                {
                    return new Response();
                }

                try
                {
                    var result = http_client.GetAsync(get_address).Result;
                    // Only the status code is kept; the logout response body is never read.
                    var response = new Response()
                    {
                        StatusCode = result.StatusCode
                    };
                    return response;
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// GETs service/sync_userinfo/ with the session cookies; returns the body text on 200 and
        /// only the status otherwise.
        /// </summary>
        public static async Task<Response> GetUserInfo(System.Net.CookieContainer cookies)
        {
            var uri = new Uri(baseaddress + "service/sync_userinfo/");

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                try
                {
                    handler.CookieContainer = cookies;

                    var response = await client.GetAsync(uri);
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode,
                            Content = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤の新規作成及び更新があったデータ差分数量を返します。
        /// </summary>
        /// <param name="cookies">認証Cookie</param>
        /// <param name="revision_num">指定なしの場合-1</param>
        /// <param name="list">差分一覧の種類（カード明細は record_diff_list）</param>
        /// <returns>新規作成及び更新差分一覧</returns>
        public static async Task<Response> GetDiffList(System.Net.CookieContainer cookies, long revision_num, string list = "diff_list")
        {
            // list becomes a path segment, so the default gives service/diff_list/ and
            // GetCardRecord's "record_diff_list" gives service/record_diff_list/.
            var uri = new Uri(baseaddress + "service/" + list + "/");

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                // -1 means no filter and keeps the plain URL; any other value adds updated_at, so
                // revision_num 1500 gives service/diff_list/?updated_at=1500.
                if(revision_num != -1)
                {
                    // Convert.ToInt32 throws OverflowException for a value outside the int range,
                    // and this line is outside the try below, so that exception reaches the caller
                    // directly.
                    uri = new Uri(baseaddress + "service/" + list + "/?updated_at=" + Convert.ToInt32(revision_num));
                }

                try
                {
                    handler.CookieContainer = cookies;

                    var response = await client.GetAsync(uri);
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new Response
                        {
                            StatusCode = response.StatusCode,
                            Content = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// Cloud cards: GET service/diff_list/ (GetDiffList with no revision) answers
        /// {"syncdatalist":[card, ...]}. Each card holds the sync data of SyncAsync's first part
        /// (sync_id string, revision number, delete_flag bool, modify_datetime string, share_flag
        /// bool, correct_request bool, correct_status number, owner_username string), delete_ope and
        /// record_delete (numbers, 0 = live), update_datetime_card and create_datetime_card
        /// ("yyyy/MM/dd HH:mm:ss" or null), card and ext (SyncAsync's second and third parts) and
        /// image1/image2 (front/back, base64 JPEG or null).
        /// </summary>
        public static async Task<Response> GetCard(System.Net.CookieContainer cookies)
        {
            // No updated_at filter is sent, so the full list is requested in one response.
            Response response = await GetDiffList(cookies, -1);

            // On any status other than 200 the Response is returned as GetDiffList built it, with
            // SyncData left unset.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var syncDataList = new List<SyncDataCard>();
                // DynamicJson.Parse yields dynamic objects; a body that is not valid JSON throws
                // here instead of producing a status.
                foreach (var item in Codeplex.Data.DynamicJson.Parse(response.Content).syncdatalist)
                {
                    // ToSyncDataCard supplies the object, and the lines after it set the
                    // card-specific fields on that same object.
                    SyncDataCard syncData = ToSyncDataCard(item);
                    // The explicit int casts convert the JSON numbers that DynamicJson hands back.
                    syncData.delete_ope = (int)item.delete_ope;
                    syncData.record_delete = (int)item.record_delete;
                    // JSON nulls become null DateTime? values through ToDateTime; any other text
                    // is parsed.
                    syncData.update_datetime_card = ToDateTime(item.update_datetime_card);
                    syncData.create_datetime_card = ToDateTime(item.create_datetime_card);
                    syncData.card = ToCard(item.card);
                    syncData.ext = ToCardExt(item.ext);
                    // The base64 image strings are stored as they arrive, without decoding.
                    syncData.image1 = item.image1;
                    syncData.image2 = item.image2;
                    syncDataList.Add(syncData);
                }
                response.SyncData = syncDataList;
            }

            return response;
        }

        /// <summary>
        /// Cloud card-detail records: GET service/record_diff_list/ (GetDiffList with no revision) answers
        /// {"syncdatalist":[record, ...]}. Each record holds sync_id (string), revision (number),
        /// delete_flag (bool), modify_datetime, owner_username, delete_ope (number, 0 = live),
        /// update_datetime_card ("yyyy/MM/dd HH:mm:ss" or null), card_sync_id (the card's sync_id),
        /// record_datetime1 ("yyyy/MM/dd HH:mm:ss"), record_datetime2 ("yyyy/MM/dd"),
        /// record_subject, record_keyword, record_keywordcolor (number) and record_memo.
        /// </summary>
        public static async Task<Response> GetCardRecord(System.Net.CookieContainer cookies)
        {
            // Same flow as GetCard but against record_diff_list, filling SyncDataCardRecord
            // instead of SyncData.
            Response response = await GetDiffList(cookies, -1, "record_diff_list");

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var syncDataList = new List<SyncDataCardRecord>();
                foreach (var item in Codeplex.Data.DynamicJson.Parse(response.Content).syncdatalist)
                {
                    // Fields without a cast or helper are assigned straight from dynamic values,
                    // so each relies on a run-time conversion to the property's type; a mismatched
                    // type throws.
                    syncDataList.Add(new SyncDataCardRecord
                    {
                        sync_id = item.sync_id,
                        revision = item.revision,
                        delete_flag = item.delete_flag,
                        modify_datetime = item.modify_datetime,
                        owner_username = item.owner_username,
                        delete_ope = (int)item.delete_ope,
                        update_datetime_card = ToDateTime(item.update_datetime_card),
                        card_sync_id = item.card_sync_id,
                        record_datetime1 = item.record_datetime1,
                        record_datetime2 = item.record_datetime2,
                        record_subject = item.record_subject,
                        record_keyword = item.record_keyword,
                        record_keywordcolor = item.record_keywordcolor,
                        record_memo = item.record_memo
                    });
                }
                response.SyncDataCardRecord = syncDataList;
            }

            return response;
        }

        /// <summary>
        /// A cloud time such as "2024/05/01 10:00:00", or null.
        /// </summary>
        private static DateTime? ToDateTime(string value)
        {
            // DateTime.Parse reads the text with the current culture and returns a value of
            // Unspecified kind; text it cannot read throws FormatException.
            return value == null ? (DateTime?)null : DateTime.Parse(value);
        }

        /// <summary>
        /// cloud管理基盤のsync_id個別取得
        /// </summary>
        public static async Task<Response> GetCardAllAsync(System.Net.CookieContainer cookies, string sync_id)
        {
            // GETs a single card, with sync_id passed as the carddata_id query parameter; the body
            // text is returned only on 200.
            var uri = new Uri(baseaddress + "service/get_carddata_id/?carddata_id=" + sync_id);
            
            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                try
                {
                    handler.CookieContainer = cookies;

                    var response = await client.GetAsync(uri);
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode,
                            Content = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Fetches an image as raw bytes. num is passed through as the num query parameter, so id
        /// abc and num 1 give service/get_cardimg_id/?carddata_id=abc&amp;num=1.
        /// </summary>
        public static async Task<Response> GetCardImage(System.Net.CookieContainer cookies, string sync_id, int num)
        {
            var uri = new Uri(baseaddress + "service/get_cardimg_id/?carddata_id=" + sync_id + "&num=" + num);

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                try
                {
                    handler.CookieContainer = cookies;
                    var response = await client.GetAsync(uri);
                    // Read as bytes rather than text, so image data passes through no character
                    // decoding.
                    var content = await response.Content.ReadAsByteArrayAsync();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The bytes go into Image, not Content; non-200 answers carry no bytes.
                        return new Response()
                        {
                            StatusCode = response.StatusCode,
                            Image = content
                        };
                    }
                    else
                    {
                        return new Response()
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// クラウド管理基盤の名刺を新規登録
        /// </summary>
        public static async Task<Response> PostNewCardAsync(System.Net.CookieContainer cookies, CardAll cardAll)
        {
            // New and updated cards differ only in the endpoint; both request bodies come from
            // MultiPartPost.
            var uri = new Uri(baseaddress + "service/sync_data/");

            return await MultiPartPost(uri, cookies, cardAll);
        }

        /// <summary>
        /// クラウド管理基盤の名刺を更新
        /// </summary>
        public static async Task<Response> PostUpdateCardAsync(System.Net.CookieContainer cookies, CardAll cardAll)
        {
            var uri = new Uri(baseaddress + "service/sync_update/");

            return await MultiPartPost(uri, cookies, cardAll);
        }

        /// <summary>
        /// クラウド管理基盤の名刺を削除
        /// </summary>
        public static async Task<Response> DeleteCardAsync(System.Net.CookieContainer cookies, string sync_id, DateTime lastModified)
        {
            // Deletes by POSTing a JSON array with one entry, not with an HTTP DELETE; only the
            // status code comes back.
            var uri = new Uri(baseaddress + "service/delete_data/");

            using (var handler = new System.Net.Http.HttpClientHandler())
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                client.Timeout = TimeSpan.FromMinutes(3);

                handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                // For id abc and a lastModified one day after the epoch in UTC, the body is
                // [{"carddata_id": "abc","last_modified": "86400"}]; the time is sent as a quoted
                // count of seconds.
                var json = "["; json += "{"; json += "\"carddata_id\": " + "\"" + sync_id + "\","; json += "\"last_modified\": " + "\"" + GetUnixTime(lastModified) + "\""; json += "}"; json += "]";
                var httpContent = new StringContent(json);
                // Replaces StringContent's default text/plain so the server sees application/json.
                httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                try
                {
                    handler.CookieContainer = cookies;

                    var response = await client.PostAsync(uri, httpContent);

                    return new Response()
                    {
                        StatusCode = response.StatusCode
                    };
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    throw e;
                }
                catch (HttpRequestException e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Converts to UTC first, then counts seconds from UNIX_EPOCH. The cast truncates toward
        /// zero, so 1.9 seconds after the epoch gives 1. A Local value is shifted by the machine's
        /// UTC offset, a Utc value is kept as is, and an Unspecified value is treated as local.
        /// </summary>
        public static long GetUnixTime(DateTime targetTime)
        {
            // UTC時間に変換
            targetTime = targetTime.ToUniversalTime();

            // UTC時間で1970年1月1日からの経過時間を秒単位で取得
            return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
        }


        /// <summary>
        /// Acts on the database row, not on cardAll: cardAll only supplies cardinfoid_for_sync and
        /// is returned unchanged. The file name picks a slot, the stored blob is read and parsed,
        /// and when that slot is empty a new blob is built and saved with UPDATE.
        /// </summary>
        public static async Task<CardAll> AddImage(OleDbConnection con, CardAll cardAll, string imagePath)
        {
            var file = new FileInfo(imagePath);

            int suffix = 0;
            // The checks run in this order, and "option2" is tested before "option" because a name
            // containing option2 also contains option. A name that matches none of them keeps
            // suffix 0 and is handled like a 表面 file.
            if (file.Name.Contains("表面"))
            {
                suffix = 0;
            }
            else if (file.Name.Contains("裏面"))
            {
                suffix = 1;
            }
            else if (file.Name.Contains("option2"))
            {
                suffix = 3;
            }
            else if (file.Name.Contains("option"))
            {
                suffix = 2;
            }

            // Filled inside Task.Run so the blocking OleDb call runs on a pool thread; the table
            // is read only after the await.
            System.Data.DataTable aDataTable = new System.Data.DataTable();

            await Task.Run(() =>
            {
                var cmd = con.CreateCommand();
                string sql = @"SELECT CARDINFOBLOB, CARDIMAGEBLOB FROM M_CARD_INFO WHERE CARDINFOID LIKE @cardinfoid OR CARDINFOID LIKE @cardinfoid2";

                cmd.CommandText = sql;
                // OleDb binds parameters by position, so they are added in the order they appear
                // in the SQL. The second value wraps the id in braces, so the row matches whether
                // CARDINFOID was stored as id or {id}.
                cmd.Parameters.Add("@cardinfoid", OleDbType.BSTR).Value = cardAll.Card.cardinfoid_for_sync;
                cmd.Parameters.Add("@cardinfoid2", OleDbType.BSTR).Value = "{" + cardAll.Card.cardinfoid_for_sync + "}";

                try
                {
                    OleDbDataAdapter aDataAdapter = new OleDbDataAdapter(cmd);

                    aDataAdapter.Fill(aDataTable);
                }
                catch (Exception e)
                {
                    // Errors are written to the console and passed on to the caller.
                    Console.WriteLine(e.Message);
                    throw;
                }
            });

            // There must be at least one matching row here. If Fill found none, Rows[0] throws.
            // Only the first row is used even if both id forms match.
            byte[] cardinfoblob = aDataTable.Rows[0]["CARDINFOBLOB"] as byte[];
            byte[] cardimageblob = aDataTable.Rows[0]["CARDIMAGEBLOB"] as byte[];
            
            // With both columns null there is nothing to change. CARDIMAGEBLOB is read only for
            // this test.
            if (cardinfoblob == null && cardimageblob == null) return cardAll;

            // The blob is decoded as UTF-16 text.
            string unicodeCardInfoBlob = System.Text.Encoding.Unicode.GetString(cardinfoblob);
            // Hexadecimal character references such as "&#x41" are turned into their characters
            // (here "A") before the XML is deserialized. Only uppercase hex digits are matched.
            var cardinfoblobXMLData = System.Text.RegularExpressions.Regex.Replace(unicodeCardInfoBlob, @"&#x(?<hex>[0-9A-F]+)", m => ((char)int.Parse(m.Groups["hex"].Value, System.Globalization.NumberStyles.HexNumber)).ToString());

            var info = new CARDINFO();
            // Only text containing "CARD" is deserialized; otherwise info stays a default
            // CARDINFO.
            if (cardinfoblobXMLData != null && unicodeCardInfoBlob.Contains("CARD")) info = (CARDINFO)MyXmlSerializer.MyXmlSerializer.Deserialize(typeof(CARDINFO), cardinfoblobXMLData);

            var image = new CARDIMAGE();

            // Suffixes 0 and 1 put a BMP into the front or back CARDIMAGE, and 2 and 3 add an
            // OPTION or OPTION2 section; each case writes to the database only when its slot is
            // empty.
            switch (suffix)
            {
                case 0:
                    int front = info.CARD.FRONTSIZE;
                    // Front-side layout: the first FRONTSIZE bytes are the front, then the 8-byte
                    // length written below, then the back to the end of the blob. For example,
                    // with a 300-byte blob and FRONTSIZE 100, the back is bytes 108 to 299.
                    int backStart = front + 8;
                    int backEnd = cardinfoblob.Length - 1;

                    // Buffer.BlockCopy throws ArgumentException if FRONTSIZE is larger than the
                    // blob.
                    byte[] frontImageBlob = new byte[front];
                    Buffer.BlockCopy(cardinfoblob, 0, frontImageBlob, 0, front);
                    CARDIMAGE frontImage = (CARDIMAGE)MyXmlSerializer.MyXmlSerializer.Deserialize(typeof(CARDIMAGE), System.Text.Encoding.Unicode.GetString(frontImageBlob));

                    // The back is Length minus FRONTSIZE minus 8 bytes long; a FRONTSIZE above
                    // Length minus 8 gives a negative size, and the allocation throws
                    // OverflowException.
                    byte[] backImageBlob = new byte[backEnd - backStart + 1];
                    Buffer.BlockCopy(cardinfoblob, backStart, backImageBlob, 0, backEnd - backStart + 1);
                    CARDIMAGE backImage = null;
                    // The back part is parsed only if it is longer than 4 bytes and its first 6
                    // bytes, three UTF-16 characters, read "BMP"; otherwise backImage stays null.
                    if (backImageBlob.Length > 4 && backImageBlob != null && System.Text.Encoding.Unicode.GetString(backImageBlob.Take(6).ToArray()) == "BMP")
                    {
                        backImage = (CARDIMAGE)MyXmlSerializer.MyXmlSerializer.Deserialize(typeof(CARDIMAGE), System.Text.Encoding.Unicode.GetString(backImageBlob));
                    }

                    // The front is filled only when CARDINFO has a FRONTIMAGE but the parsed front
                    // CARDIMAGE has no BMP.
                    if (info.CARD.FRONTIMAGE != null)
                    {
                        if (frontImage.BMP == null)
                        {
                            // The image file's bytes are decoded as UTF-16 and placed in a CDATA
                            // section of a fixed CARDIMAGE template; the whole template string
                            // becomes frontImage.BMP.
                            var bmpBlob = System.IO.File.ReadAllBytes(imagePath);
                            var bmp = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><CARDIMAGE><BMP><![CDATA[";
                            bmp += System.Text.Encoding.Unicode.GetString(bmpBlob);
                            bmp += "]]></BMP><PLACE>-0.350000,-0.350000,3.850000,5.350000</PLACE><IMAGEDPI>300,300</IMAGEDPI><VFLIP>1</VFLIP><HFLIP>0</HFLIP><ORIGINALIMAGESIZE>0,0,1732,2407</ORIGINALIMAGESIZE><IMGTRANSMTX>1.000000,0.000000,0.000000,1.000000,0.000000,0.000000</IMGTRANSMTX><COLORMODE>0</COLORMODE><BMPHANDLE>0</BMPHANDLE><TWAIN><HEAD></HEAD><FOOT></FOOT></TWAIN></CARDIMAGE>";

                            frontImage.BMP = bmp;
                            // FRONTSIZE is recomputed from SIZE plus the UTF-16 byte count of the
                            // new BMP string, since readers of this blob slice by that value.
                            info.CARD.FRONTSIZE = info.CARD.SIZE + System.Text.Encoding.Unicode.GetByteCount(frontImage.BMP);
                            image = frontImage;
                            var newBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDINFO>(info);
                            var newBackBlob = new byte[] { };
                            // The back part is re-serialized only under the same "BMP" test as
                            // above; when that test fails, newBackBlob stays empty.
                            if (backImageBlob != null && backImageBlob.Length >= 4 && System.Text.Encoding.Unicode.GetString(backImageBlob.Take(6).ToArray()) == "BMP")
                            {
                                newBackBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDIMAGE>(backImage);
                            }

                            var ms = new MemoryStream();
                            byte[] result = null;
                            using (ms)
                            {
                                // BinaryWriter.Write(byte[]) writes the bytes without a length
                                // prefix, so the output is newBlob, then the 8-byte length, then
                                // the back bytes.
                                var writer = new BinaryWriter(ms);
                                writer.Write(newBlob);
                                // The length field is the back's byte count plus 4, written as a
                                // long in the machine's byte order: a 200-byte back writes 204,
                                // and an empty back writes 4.
                                writer.Write(System.BitConverter.GetBytes((long)(newBackBlob.Length + 4)));
                                writer.Write(newBackBlob);
                                // Flush pushes any buffered bytes into ms before ToArray copies
                                // them.
                                writer.Flush();
                                result = ms.ToArray();
                            }

                            cardinfoblob = result;

                            System.Data.DataTable aDataTable2 = new System.Data.DataTable();
                            await Task.Run(() =>
                            {
                                var cmd = con.CreateCommand();
                                String sql = @"UPDATE M_CARD_INFO SET CARDINFOBLOB = @cardinfoblob WHERE CARDINFOID LIKE @cardinfoid OR CARDINFOID LIKE @cardinfoid2";

                                cmd.CommandText = sql;
                                // Added first because @cardinfoblob comes first in the SQL, and
                                // binding is by position.
                                cmd.Parameters.Add("@cardinfoblob", OleDbType.VarBinary, 0).Value = cardinfoblob;
                                cmd.Parameters.Add("@cardinfoid", OleDbType.BSTR).Value = cardAll.Card.cardinfoid_for_sync;
                                cmd.Parameters.Add("@cardinfoid2", OleDbType.BSTR).Value = "{" + cardAll.Card.cardinfoid_for_sync + "}";

                                try
                                {
                                    OleDbDataAdapter aDataAdapter = new OleDbDataAdapter(cmd);

                                    // Fill runs the UPDATE; the statement returns no rows, so
                                    // aDataTable2 stays empty and only the write to the table
                                    // matters.
                                    aDataAdapter.Fill(aDataTable2);
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message);
                                    throw;
                                }
                            });
                        }
                    }
                    break;
                // All switch sections share one scope, so the locals declared in case 0 are reused
                // here by assignment.
                case 1:
                        front = 0;
                        backStart = 0;
                        // Back layout: the front is bytes 0 to FRONTSIZE-1, and the back runs from
                        // FRONTSIZE to the end with no 8-byte gap; with a 300-byte blob and
                        // FRONTSIZE 100, the back is bytes 100 to 299.
                        backEnd = info.CARD.FRONTSIZE - 1;

                        frontImageBlob = new byte[backEnd - backStart + 1];
                        Buffer.BlockCopy(cardinfoblob, backStart, frontImageBlob, 0, backEnd - backStart + 1);
                        frontImage = (CARDIMAGE)MyXmlSerializer.MyXmlSerializer.Deserialize(typeof(CARDIMAGE), System.Text.Encoding.Unicode.GetString(frontImageBlob));

                        backStart = info.CARD.FRONTSIZE;
                        backEnd = cardinfoblob.Length - 1;
                        backImageBlob = new byte[backEnd - backStart + 1];
                        Buffer.BlockCopy(cardinfoblob, backStart, backImageBlob, 0, backEnd - backStart + 1);
                        backImage = null;
                        if (backImageBlob.Length > 4 && backImageBlob != null && System.Text.Encoding.Unicode.GetString(backImageBlob.Take(6).ToArray()) == "BMP")
                        {
                            backImage = (CARDIMAGE)MyXmlSerializer.MyXmlSerializer.Deserialize(typeof(CARDIMAGE), System.Text.Encoding.Unicode.GetString(backImageBlob));
                        }

                        if (backImage.BMP == null)
                        {
                            var bmpBlob = System.IO.File.ReadAllBytes(imagePath);
                            var bmp = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><CARDIMAGE><BMP><![CDATA[";
                            bmp += System.Text.Encoding.Unicode.GetString(bmpBlob);
                            bmp += "]]></BMP><PLACE>-0.350000,-0.350000,3.850000,5.350000</PLACE><IMAGEDPI>300,300</IMAGEDPI><VFLIP>1</VFLIP><HFLIP>0</HFLIP><ORIGINALIMAGESIZE>0,0,1732,2407</ORIGINALIMAGESIZE><IMGTRANSMTX>1.000000,0.000000,0.000000,1.000000,0.000000,0.000000</IMGTRANSMTX><COLORMODE>0</COLORMODE><BMPHANDLE>0</BMPHANDLE><TWAIN><HEAD></HEAD><FOOT></FOOT></TWAIN></CARDIMAGE>";

                            // The template string goes into backImage.BMP and FRONTSIZE is
                            // recomputed from it, as in case 0; the blob is then rebuilt and saved
                            // the same way.
                            backImage.BMP = bmp;
                            info.CARD.FRONTSIZE = info.CARD.SIZE + System.Text.Encoding.Unicode.GetByteCount(backImage.BMP);
                            image = backImage;
                            var newBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDINFO>(info);
                            var newBackBlob = new byte[] { };
                            if (backImageBlob != null && backImageBlob.Length >= 4 && System.Text.Encoding.Unicode.GetString(backImageBlob.Take(6).ToArray()) == "BMP")
                            {
                                newBackBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDIMAGE>(backImage);
                            }

                            var ms = new MemoryStream();
                            byte[] result = null;
                            using (ms)
                            {
                                var writer = new BinaryWriter(ms);
                                writer.Write(newBlob);
                                writer.Write(System.BitConverter.GetBytes((long)(newBackBlob.Length + 4)));
                                writer.Write(newBackBlob);
                                writer.Flush();
                                result = ms.ToArray();
                            }

                            cardinfoblob = result;

                            System.Data.DataTable aDataTable2 = new System.Data.DataTable();
                            await Task.Run(() =>
                            {
                                var cmd = con.CreateCommand();
                                String sql = @"UPDATE M_CARD_INFO SET CARDINFOBLOB = @cardinfoblob WHERE CARDINFOID LIKE @cardinfoid OR CARDINFOID LIKE @cardinfoid2";

                                cmd.CommandText = sql;
                                cmd.Parameters.Add("@cardinfoblob", OleDbType.VarBinary, 0).Value = cardinfoblob;
                                cmd.Parameters.Add("@cardinfoid", OleDbType.BSTR).Value = cardAll.Card.cardinfoid_for_sync;
                                cmd.Parameters.Add("@cardinfoid2", OleDbType.BSTR).Value = "{" + cardAll.Card.cardinfoid_for_sync + "}";

                                try
                                {
                                    OleDbDataAdapter aDataAdapter = new OleDbDataAdapter(cmd);

                                    aDataAdapter.Fill(aDataTable2);
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message);
                                    throw;
                                }
                            });
                        }
                    break;
                case 2:
                    // Only a card without an OPTION section gets one; an existing OPTION leaves
                    // the row untouched.
                    if (info.OPTION == null)
                    {
                        info.OPTION = new OPTION();
                        info.OPTION.IDENTIFY = "CARD_360_OPTION_INFO";
                        // FILENAME stores the path exactly as passed in, and FORMAT stores the
                        // extension with its dot, such as ".jpg".
                        info.OPTION.FILENAME = imagePath;
                        info.OPTION.FORMAT = file.Extension;
                        info.OPTION.VERSION = 0;
                        info.OPTION.PADDING = 0;
                        info.OPTION.RECORDOFFSET1 = 128;
                        info.OPTION.RECORDSIZE1 = 128;
                        info.OPTION.RECORDOFFSET2 = -1;
                        info.OPTION.RECORDSIZE2 = -1;

                        var newBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDINFO>(info);
                        var newBackBlob = new byte[] { };
                        // The whole image file is read into memory and later copied raw into the
                        // blob, with no text decoding.
                        var bmpBlob = System.IO.File.ReadAllBytes(imagePath);

                        // The new blob is built from scratch: none of the previously read
                        // cardinfoblob bytes are copied, only the re-serialized CARDINFO.
                        var ms = new MemoryStream();
                        byte[] result = null;
                        using (ms)
                        {
                            var writer = new BinaryWriter(ms);
                            // Layout written: the identifier (40 bytes in UTF-16), the image path
                            // in UTF-16, 107 zero bytes, the extension in UTF-16, 14 zero bytes,
                            // five 8-byte values 0, 128, 128, -1 and -1, 128 zero bytes, the
                            // CARDINFO XML, 128 zero bytes, then the raw file.
                            writer.Write(System.Text.Encoding.Unicode.GetBytes("CARD_360_OPTION_INFO"));
                            // The path's length varies, so every later field's offset shifts with
                            // it; with a 10-character path, the 107 zero bytes start at byte 60.
                            writer.Write(System.Text.Encoding.Unicode.GetBytes(imagePath));
                            for (int i = 0; i < 107; i++) writer.Write((byte)0);
                            writer.Write(System.Text.Encoding.Unicode.GetBytes(file.Extension));
                            for (int i = 0; i < 14; i++) writer.Write((byte)0);
                            // BitConverter gives each long as 8 bytes in the machine's byte order.
                            writer.Write(System.BitConverter.GetBytes((long)0));
                            writer.Write(System.BitConverter.GetBytes((long)128));
                            writer.Write(System.BitConverter.GetBytes((long)128));
                            writer.Write(System.BitConverter.GetBytes((long)-1));
                            writer.Write(System.BitConverter.GetBytes((long)-1));
                            for (int i = 0; i < 128; i++) writer.Write((byte)0);
                            writer.Write(newBlob);
                            for (int i = 0; i < 128; i++) writer.Write((byte)0);
                            writer.Write(bmpBlob);
                            writer.Flush();
                            result = ms.ToArray();
                        }

                        cardinfoblob = result;

                        // This UPDATE replaces the whole CARDINFOBLOB column with the blob built
                        // above.
                        System.Data.DataTable aDataTable2 = new System.Data.DataTable();
                        await Task.Run(() =>
                        {
                            var cmd = con.CreateCommand();
                            String sql = @"UPDATE M_CARD_INFO SET CARDINFOBLOB = @cardinfoblob WHERE CARDINFOID LIKE @cardinfoid OR CARDINFOID LIKE @cardinfoid2";

                            cmd.CommandText = sql;
                            cmd.Parameters.Add("@cardinfoblob", OleDbType.VarBinary, 0).Value = cardinfoblob;
                            cmd.Parameters.Add("@cardinfoid", OleDbType.BSTR).Value = cardAll.Card.cardinfoid_for_sync;
                            cmd.Parameters.Add("@cardinfoid2", OleDbType.BSTR).Value = "{" + cardAll.Card.cardinfoid_for_sync + "}";

                            try
                            {
                                OleDbDataAdapter aDataAdapter = new OleDbDataAdapter(cmd);

                                aDataAdapter.Fill(aDataTable2);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                                throw;
                            }
                        });
                    }
                        break;
                // Same as case 2 but for OPTION2; only the identifier and the first run of padding
                // differ.
                case 3:
                    if(info.OPTION2 == null)
                    {
                        info.OPTION2 = new OPTION2();
                        info.OPTION2.IDENTIFY = "CARD_360_OPTION2_INFO";
                        info.OPTION2.FILENAME = imagePath;
                        info.OPTION2.FORMAT = file.Extension;
                        info.OPTION2.VERSION = 0;
                        info.OPTION2.PADDING = 0;
                        info.OPTION2.RECORDOFFSET1 = 128;
                        info.OPTION2.RECORDSIZE1 = 128;
                        info.OPTION2.RECORDOFFSET2 = -1;
                        info.OPTION2.RECORDSIZE2 = -1;

                        var newBlob = MyXmlSerializer.MyXmlSerializer.Serialize<CARDINFO>(info);
                        var newBackBlob = new byte[] { };
                        var bmpBlob = System.IO.File.ReadAllBytes(imagePath);

                        var ms = new MemoryStream();
                        byte[] result = null;
                        using (ms)
                        {
                            var writer = new BinaryWriter(ms);
                            writer.Write(System.Text.Encoding.Unicode.GetBytes("CARD_360_OPTION2_INFO"));
                            writer.Write(System.Text.Encoding.Unicode.GetBytes(imagePath));
                            // The identifier is one UTF-16 character (2 bytes) longer than in case
                            // 2, and this padding is 2 bytes shorter, so identifier plus padding
                            // comes to 147 bytes in both cases.
                            for (int i = 0; i < 105; i++) writer.Write((byte)0);
                            writer.Write(System.Text.Encoding.Unicode.GetBytes(file.Extension));
                            for (int i = 0; i < 14; i++) writer.Write((byte)0);
                            writer.Write(System.BitConverter.GetBytes((long)0));
                            writer.Write(System.BitConverter.GetBytes((long)128));
                            writer.Write(System.BitConverter.GetBytes((long)128));
                            writer.Write(System.BitConverter.GetBytes((long)-1));
                            writer.Write(System.BitConverter.GetBytes((long)-1));
                            for (int i = 0; i < 128; i++) writer.Write((byte)0);
                            writer.Write(newBlob);
                            for (int i = 0; i < 128; i++) writer.Write((byte)0);
                            writer.Write(bmpBlob);
                            writer.Flush();
                            result = ms.ToArray();
                        }

                        cardinfoblob = result;

                        System.Data.DataTable aDataTable2 = new System.Data.DataTable();
                        await Task.Run(() =>
                        {
                            var cmd = con.CreateCommand();
                            String sql = @"UPDATE M_CARD_INFO SET CARDINFOBLOB = @cardinfoblob WHERE CARDINFOID LIKE @cardinfoid OR CARDINFOID LIKE @cardinfoid2";

                            cmd.CommandText = sql;
                            cmd.Parameters.Add("@cardinfoblob", OleDbType.VarBinary, 0).Value = cardinfoblob;
                            cmd.Parameters.Add("@cardinfoid", OleDbType.BSTR).Value = cardAll.Card.cardinfoid_for_sync;
                            cmd.Parameters.Add("@cardinfoid2", OleDbType.BSTR).Value = "{" + cardAll.Card.cardinfoid_for_sync + "}";

                            try
                            {
                                OleDbDataAdapter aDataAdapter = new OleDbDataAdapter(cmd);

                                aDataAdapter.Fill(aDataTable2);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                                throw;
                            }
                        });
                    }
                        break;
            }

            // Returns the same cardAll instance that was passed in, on every path; the database
            // row is the only thing changed.
            return cardAll;
        }

        /// <summary>
        /// Posts cardAll as multipart/form-data with one part named xmldata holding its XML, and
        /// returns only the status code.
        /// </summary>
        public static async Task<Response> MultiPartPost(Uri uri, System.Net.CookieContainer cookies, CardAll cardAll)
        {
            using (var content = new MultipartFormDataContent())
            {
                MemoryStream ms;
                ms = new MemoryStream();
                // The serializer writes into the stream, and ToArray copies the bytes out before
                // the using block disposes ms, so the part keeps its data.
                var serializer = new MyXmlSerializer.MyXmlSerializer();
                using (ms)
                {
                    serializer.Serialize<CardAll>(cardAll, ms);
                    var dataBytes = ms.ToArray();

                    // The part is added with only a name: no file name and no content type of its
                    // own.
                    content.Add(new ByteArrayContent(dataBytes), "xmldata");
                }

                using (var handler = new System.Net.Http.HttpClientHandler())
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    client.Timeout = TimeSpan.FromMinutes(3);

                    handler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                    handler.Proxy.Credentials = new System.Net.NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                    // A second serialization, made only for the debug output below, where its
                    // bytes are decoded as UTF-8 for printing. Debug.Print is compiled only into
                    // DEBUG builds, but this serialization still runs in every build.
                    ms = new MemoryStream();
                    using (ms)
                    {
                        serializer.Serialize<CardAll>(cardAll, ms);
                        var result = ms.ToArray();

                        var log = System.Text.Encoding.UTF8.GetString(result);
                        System.Diagnostics.Debug.Print(log);
                    }

                    try
                    {
                        // Set before PostAsync, because the handler rejects property changes once
                        // a request has gone out.
                        handler.CookieContainer = cookies;
                        var response = await client.PostAsync(uri, content);

                        return new Response
                        {
                            StatusCode = response.StatusCode
                        };
                    }
                    catch (InvalidOperationException e)
                    {
                        throw e;
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        throw e;
                    }
                    catch (HttpRequestException e)
                    {
                        throw e;
                    }
                }
            }
        }
    }
}
