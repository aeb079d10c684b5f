/*
 * Talks to a card sync web service over HTTP: it downloads a card image as a stream, creates or
 * updates a card through the shared multipart POST helper, and reads one card's sync metadata for
 * a given time. Each direct request builds its URL from the shared base address and makes its own
 * handler and client. Each uses a three-minute timeout, the default system proxy with the stored
 * proxy credentials, and the caller's cookie container as the session. Results come back as a
 * Response holding the HTTP status plus either the image stream or the parsed metadata.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// カードシンクのメソッド
    /// </summary>
    public partial class CardSyncMethod
    {
        /// <summary>
        /// サーバからカード画像をダウンロードする
        /// </summary>
        /// <param name="sync_id">card_id</param>
        /// <param name="num">表：１  　裏：２　　サムネイル画像：９９</param>
        /// <param name="cookies"></param>
        /// <returns>カード画像を格納した拡張情報付きレスポンス</returns>
        async public static Task<Response> DownloadDataS(string sync_id,int num, CookieContainer cookies)
        {
            // The sync id and num become path segments, so sync id "abc" with num 2 requests
            // ".../service/card_image/abc/2", the back image.
            Uri uri = new Uri(baseaddress + "service/card_image/" + sync_id + "/" + num);

            // Both objects are disposed when the using block ends, including on the return paths
            // below.
            using (HttpClientHandler httpClientHandler = new HttpClientHandler())
            using (HttpClient httpClient = new HttpClient(httpClientHandler))
            {
                // TimeSpan(hours, minutes, seconds), so (0, 3, 0) is three minutes.
                httpClient.Timeout = new System.TimeSpan(0, 3, 0);
                httpClientHandler.Proxy = WebRequest.DefaultWebProxy;
                // Proxy is the same object as WebRequest.DefaultWebProxy, so these credentials are
                // set on that process-wide proxy instance.
                httpClientHandler.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);

                // Attached before the request so the caller's session cookies are sent and any
                // cookies the server sets land back in the same container.
                httpClientHandler.CookieContainer = cookies;

                try
                {
                    //GETメソッドでデータを取得
                    HttpResponseMessage res = await httpClient.GetAsync(uri);

                    // The body is opened before the status is checked, but only a 200 response
                    // hands it to the caller.
                    Stream stream = await res.Content.ReadAsStreamAsync();

                    if (res.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return new Response { StatusCode = res.StatusCode, StreamJpg = stream };
                    }
                    else
                    {
                        // For any non-200 status the caller gets only the status code and no
                        // image.
                        return new Response { StatusCode = res.StatusCode };
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // Exceptions from the request are rethrown to the caller rather than turned
                    // into a Response.
                    throw ioe;
                }
                catch (ArgumentOutOfRangeException ae)
                {
                    throw ae;
                }
                catch (HttpRequestException httpre)
                {
                    throw httpre;
                }
            }
        }

        /// <summary>
        /// サーバに名刺データをアップロードする
        /// </summary>
        /// <param name="cookies">session cookie</param>
        /// <param name="cardAll">アップロードデータ</param>
        /// <returns>cardの情報を格納した拡張情報付きレスポンス</returns>
        async public static Task<Response> CreateCard(CookieContainer cookies,CardAll cardAll)
        {
            // Creation posts to the collection URL with no id, unlike UpdateCard, which appends
            // the card's sync id.
            Uri uri = new Uri(baseaddress + "service/card_all/");
            return await MultiPartPost(uri, cookies, cardAll);
            
        }

        /// <summary>
        /// サーバの名刺データを(card_id)を指定して更新する
        /// </summary>
        /// <param name="cookies">session cookie</param>
        /// <param name="cardAll">更新データ</param>
        /// <returns>cardの情報を格納した拡張情報付きレスポンス</returns>
        async public static Task<Response> UpdateCard(CookieContainer cookies, CardAll cardAll)
        {
                // The target card is chosen by cardAll.SyncData.sync_id, so that value must be set
                // before calling.
                Uri uri = new Uri(baseaddress + "service/card_all/" + cardAll.SyncData.sync_id);
                return await MultiPartPost(uri, cookies, cardAll);
        }

        /// <summary>
        /// サーバの名刺を、日付を指定して、１件のみ取得する
        /// </summary>
        /// <param name="sync_id">card_id</param>
        /// <param name="lastModified">送信日付</param>
        /// <param name="cookies">session cookie</param>
        /// <returns>cardの情報を格納した拡張情報付きレスポンス</returns>
        async public static Task<Response> ReadSingleDateCard(string sync_id,DateTime lastModified,CookieContainer cookies)
        {
            //unixtimeに変換
            long lastUnixTime = GetUnixTime(lastModified);

            // The time query value is the lastModified value converted by GetUnixTime and written
            // as a decimal string.
            Uri uri = new Uri(baseaddress + "service/card_all/" + sync_id + "?time=" + lastUnixTime.ToString());

            using (HttpClientHandler httpClientHandler = new HttpClientHandler())
            using (HttpClient httpClient = new HttpClient(httpClientHandler))
            {
                // Same client setup as DownloadDataS: three-minute timeout, default proxy with
                // credentials, and the caller's cookies.
                httpClient.Timeout = new System.TimeSpan(0, 3, 0);
                httpClientHandler.Proxy = WebRequest.DefaultWebProxy;
                httpClientHandler.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);
                httpClientHandler.CookieContainer = cookies;

                try
                {
                    //DELETEメソッドで送信してデータを取得
                    HttpResponseMessage response = await httpClient.DeleteAsync(uri);
                    
                    //読み込み結果は、HTTPステータスが200の時のみ
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        //OkStringを取得
                        string responseOkBodyAsText = await response.Content.ReadAsStringAsync();

                        //取得文字を直接ここでprintすれば中身わかる
                        dynamic dynamicGetResponse = Codeplex.Data.DynamicJson.Parse(responseOkBodyAsText);

                        //オブジェクトに入れる
                        SyncDataCard syncdataCard = new SyncDataCard();

                        // Each property is copied from the parsed JSON by name, so these names
                        // must match the keys in the server's response.
                        syncdataCard.sync_id = dynamicGetResponse.sync_id;
                        syncdataCard.revision = dynamicGetResponse.revision;
                        syncdataCard.delete_flag = dynamicGetResponse.delete_flag;
                        syncdataCard.modify_datetime = dynamicGetResponse.modify_datetime;
                        syncdataCard.share_flag = dynamicGetResponse.share_flag;
                        syncdataCard.correct_request = dynamicGetResponse.correct_request;
                        syncdataCard.owner_username = dynamicGetResponse.owner_username;

                        return new Response { StatusCode = response.StatusCode, SyncDataCard = syncdataCard };
                    }
                    else if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // A 401 carries only the status, so the caller can tell a session problem
                        // apart from a result.
                        return new Response { StatusCode = response.StatusCode };
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        // A 204 also returns just the status, with no SyncDataCard.
                        return new Response { StatusCode = response.StatusCode };
                    }
                    else
                    {
                        // Any status other than 200, 401 or 204 is raised as SkipException instead
                        // of being returned.
                        throw new SkipException();
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // Like DownloadDataS, the caught exception types are rethrown unchanged to the
                    // caller.
                    throw ioe;
                }
                catch (ArgumentOutOfRangeException ae)
                {
                    throw ae;
                }
                catch (HttpRequestException httpre)
                {
                    throw httpre;
                }
            }
        }
    }
}
