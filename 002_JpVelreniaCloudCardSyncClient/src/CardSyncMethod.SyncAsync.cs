/*
 * Downloads one cloud card by its sync id and turns the server's multipart text reply into a
 * CardAll. SyncAsync sends a GET through a proxied HttpClient that carries the login cookies. It
 * splits the body into JSON parts with a regular expression and hands parts 0, 1 and 2 to
 * ToSyncDataCard, ToCard and ToCardExt, in that order. A 200 reply yields a Response with CardAll
 * filled in, a 401 yields one with only the status code, and any other status throws. The three
 * converters copy fields from DynamicJson objects onto typed instances.
 */
using System;
using System.Collections.Generic;

using System.Net.Http;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Headers;

using System.Text.RegularExpressions;
using Codeplex.Data;


namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public partial class CardSyncMethod
    {
        /// <summary>
        /// The session cookies from login that SyncAsync sends.
        /// </summary>
        public CookieContainer cookies { get; set; }

        /// <summary>
        /// cookies must already hold the session from login. A 401 comes back as a Response whose
        /// CardAll is left unset, so callers must check StatusCode before reading it.
        /// </summary>
        public async Task<Response> SyncAsync(String sync_id) {
            CardAll cardAll = new CardAll();

            // sync_id is joined without encoding, so an id of abc gives baseaddress followed by
            // service/card_all/abc.
            var url = new Uri(baseaddress + "service/card_all/" + sync_id);
            using (var handler = new HttpClientHandler()) {
            try {
                using (var httpClient = new HttpClient(handler)) {
                    // The timeout is three minutes; when it runs out, GetAsync fails with a
                    // cancellation exception.
                    httpClient.Timeout = new TimeSpan(0, 3, 0);
                    // The handler is set up after HttpClient wraps it but before the first
                    // request. HttpClientHandler rejects property changes once a request has been
                    // sent, so these lines must stay ahead of GetAsync.
                    handler.Proxy = WebRequest.DefaultWebProxy;
                    handler.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);
                    // The handler uses the caller's own CookieContainer, so cookies set by this
                    // reply land in the same container that the next call uses.
                    handler.CookieContainer = cookies;

                    var response = await httpClient.GetAsync(url);
                    if (response.StatusCode == HttpStatusCode.OK) {
                        String multipart = await response.Content.ReadAsStringAsync();

                        // The regex scan runs as a separate task, and its list of JSON parts is
                        // awaited here, in the order the parts appear in the body.
                        List<String> json = await Task.Factory.StartNew(() =>
                        {
                            List<String> ret = new List<String>();
                            // Singleline lets the lazy .*? cross line breaks, and being lazy it
                            // stops each capture at the nearest boundary marker, so parts next to
                            // each other stay separate; the spaces inside the marker are optional.
                            // For example, Content-Type: application/json {"a":1}
                            // <!--Response-Boundary--> captures ' {"a":1} ', the text after the
                            // header up to the marker.
                            Regex reg = new Regex(@"Content-Type: application/json(.*?)<!-- ?Response-Boundary ?-->",
                            RegexOptions.Singleline);
                            Match m = reg.Match(multipart);
                            while (m.Success)
                            {
                                // Only group 1 (the capture: the JSON after the Content-Type
                                // line) is added, not group 0 (the whole match), so every matched
                                // part adds one entry to the list, in order.
                                ret.Add(m.Groups[1].Value);
                                m = m.NextMatch();
                            }
                            return ret;
                        });

                        // Parts are taken by position: sync data first, then card, then extension.
                        // With fewer than three parts the list indexer throws
                        // ArgumentOutOfRangeException, which the matching catch passes on to the
                        // caller.
                        var sync_data = DynamicJson.Parse(json[0]);
                        cardAll.SyncData = ToSyncDataCard(sync_data);

                        var card = DynamicJson.Parse(json[1]);
                        cardAll.Card = ToCard(card);

                        var ext = DynamicJson.Parse(json[2]);
                        cardAll.CardExt = ToCardExt(ext);

                        return new Response
                        {
                            StatusCode = response.StatusCode,
                            CardAll = cardAll
                        };
                    } else if (response.StatusCode == HttpStatusCode.Unauthorized) {
                        return new Response
                        {
                            StatusCode = response.StatusCode
                        };
                    } else {
                        // Any status other than 200 and 401, such as 404 or 500, ends in
                        // SkipException rather than a Response.
                        throw new SkipException();
                    }
                }
            } catch(HttpRequestException e) {
                throw e;
            } catch(InvalidOperationException e) {
                throw e;
            } catch(ArgumentOutOfRangeException e) {
                throw e;
            }
            }
        }

        /// <summary>
        /// ToSyncDataCard, ToCard and ToCardExt read the three JSON parts of a cloud card. SyncAsync
        /// and GetCard share them.
        /// </summary>
        private static SyncDataCard ToSyncDataCard(dynamic sync_data)
        {
            // Each property is copied by name from the parsed object. Only correct_status is cast
            // to int; the runtime binder converts the rest to the target property types.
            return new SyncDataCard
            {
                sync_id = sync_data.sync_id,
                revision = sync_data.revision,
                delete_flag = sync_data.delete_flag,
                modify_datetime = sync_data.modify_datetime,
                share_flag = sync_data.share_flag,
                correct_request = sync_data.correct_request,
                correct_status = (int)sync_data.correct_status,
                owner_username = sync_data.owner_username
            };
        }

        /// <summary>
        /// address1 and address2 are mapped the same way. The JSON keys address1 to address4 inside
        /// each address object go to Address.address_1 to address_4, and addressorder is cast to
        /// int like nameorder and language.
        /// </summary>
        private static Card ToCard(dynamic card)
        {
            return new Card
            {
                fname = card.fname,
                lname = card.lname,
                fnamer = card.fnamer,
                lnamer = card.lnamer,
                cname = card.cname,
                cnamer = card.cnamer,
                nameorder = (int)card.nameorder,
                prefix = card.prefix,
                assign = card.assign,
                title = card.title,
                group = card.group,
                create_datetime = card.create_datetime,
                language = (int)card.language,
                creator = card.creator,
                address1 = new Address
                {
                    place = card.address1.place,
                    zip = card.address1.zip,
                    country = card.address1.country,
                    address_1 = card.address1.address1,
                    address_2 = card.address1.address2,
                    address_3 = card.address1.address3,
                    address_4 = card.address1.address4,
                    addressorder = (int)card.address1.addressorder,
                    tel1 = card.address1.tel1,
                    tel2 = card.address1.tel2,
                    tel3 = card.address1.tel3,
                    tel4 = card.address1.tel4,
                    fax = card.address1.fax,
                    email = card.address1.email,
                    url = card.address1.url,
                    skype = card.address1.skype
                },
                address2 = new Address
                {
                    place = card.address2.place,
                    zip = card.address2.zip,
                    country = card.address2.country,
                    address_1 = card.address2.address1,
                    address_2 = card.address2.address2,
                    address_3 = card.address2.address3,
                    address_4 = card.address2.address4,
                    addressorder = (int)card.address2.addressorder,
                    tel1 = card.address2.tel1,
                    tel2 = card.address2.tel2,
                    tel3 = card.address2.tel3,
                    tel4 = card.address2.tel4,
                    fax = card.address2.fax,
                    email = card.address2.email,
                    url = card.address2.url,
                    skype = card.address2.skype
                },
                have_image1 = card.have_image1,
                have_image2 = card.have_image2
            };
        }

        /// <summary>
        /// The visit fields, the eight mark and ten extmark values and the image file names are
        /// copied by name. rank, imagetype and recside are the only fields cast to int.
        /// </summary>
        private static CardExt ToCardExt(dynamic ext)
        {
            return new CardExt
            {
                visitdate = ext.visitdate,
                visitplace = ext.visitplace,
                visitsubject = ext.visitsubject,
                visitremark = ext.visitremark,
                visitmemo = ext.visitmemo,
                modifydatetime = ext.modifydatetime,
                createdatetime = ext.createdatetime,
                mark1 = ext.mark1,
                mark2 = ext.mark2,
                mark3 = ext.mark3,
                mark4 = ext.mark4,
                mark5 = ext.mark5,
                mark6 = ext.mark6,
                mark7 = ext.mark7,
                mark8 = ext.mark8,
                rank = (int)ext.rank,
                extmark1 = ext.extmark1,
                extmark2 = ext.extmark2,
                extmark3 = ext.extmark3,
                extmark4 = ext.extmark4,
                extmark5 = ext.extmark5,
                extmark6 = ext.extmark6,
                extmark7 = ext.extmark7,
                extmark8 = ext.extmark8,
                extmark9 = ext.extmark9,
                extmark10 = ext.extmark10,
                imagetype = (int)ext.imagetype,
                recside = (int)ext.recside,
                imagefname1 = ext.imagefname1,
                imagefname2 = ext.imagefname2
            };
        }
    }
}
