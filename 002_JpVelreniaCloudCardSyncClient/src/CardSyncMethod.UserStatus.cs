/*
 * Fetches the user's status from the card-sync service with an HTTP GET and maps the JSON body
 * into a UserStatus, which is returned inside a Response. Each call builds its own handler and
 * client, routes through the default proxy with the configured proxy credentials, and sends the
 * caller's cookie container.
 */
using Jp.Velrenia.Cloud.CardSyncClient;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Jp.Velrenia.Cloud.CardSyncClient {
    public partial class CardSyncMethod {
        /// <summary>ユーザ状況取得。</summary>
        public static async Task<Response> UserStatus(System.Net.CookieContainer cookies){
            var uri = new Uri(CardSyncMethod.baseaddress + "service/user_status/");
            using (var handler = new HttpClientHandler()) {
                using (var httpClient = new HttpClient(handler)) {
                    // Three minutes (hours, minutes, seconds), well above HttpClient's 100-second
                    // default.
                    httpClient.Timeout = new TimeSpan(0, 3, 0);

                    //プロキシの設定
                    handler.Proxy = WebRequest.DefaultWebProxy;
                    // The proxy account and password are shared static settings of CardSyncMethod,
                    // applied to the default proxy before any request is made.
                    handler.Proxy.Credentials = new NetworkCredential(CardSyncMethod.proxy_account, CardSyncMethod.proxy_password);

                    // CookieContainerの設定はプロキシ設定の後にしてください
                    handler.CookieContainer = cookies;
                    try {
                        HttpResponseMessage response = await httpClient.GetAsync(uri);
                        // The body is read for every status but parsed only when the status is 200
                        // OK.
                        string message = await response.Content.ReadAsStringAsync();
                        if (response.StatusCode == System.Net.HttpStatusCode.OK) {
                            // The fields are bound at run time, so each property name below must
                            // match its JSON key; mismatches surface only when this code runs.
                            dynamic json = Codeplex.Data.DynamicJson.Parse(message);
                            UserStatus trans = new UserStatus(){
                                accountname = json.accountname,
                                subaccount = json.subaccount,
                                username = json.username,
                                group_name = json.group_name,
                                max_count = json.max_count,
                                share_service = json.share_service,
                                addmobile_service = json.addmobile_service,
                                correct_service = json.correct_service,
                                use_count = json.use_count,
                                use_share = json.use_share,
                                use_correct_service = json.use_correct_service,
                                last_modify_datetime = json.last_modify_datetime,
                                last_correct_datetime = json.last_correct_datetime,
                                expire_plan_datetime = json.expire_plan_datetime,
                                correct_target = json.correct_target };
                            return new Response { StatusCode = response.StatusCode, UserStatus = trans };
                        }
                        else {
                            // Any status other than 200, including other 2xx codes, yields a
                            // Response carrying just the status code, with UserStatus left unset.
                            return new Response { StatusCode = response.StatusCode };
                        }
                    }
                    catch (InvalidOperationException ex) {
                        // These three exception types are rethrown to the caller; other exceptions
                        // propagate as well, since none is caught here.
                        throw ex;
                    }
                    catch (ArgumentOutOfRangeException ex) {
                        throw ex;
                    }
                    catch (HttpRequestException ex) {
                        throw ex;
                    }
                }
            }
        }
    }
}
