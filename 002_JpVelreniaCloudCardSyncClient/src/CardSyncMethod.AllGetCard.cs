/*
 * Fetches card sync data from the server with HTTP GET and maps the returned JSON into client
 * objects. Both methods read the static base address and proxy fields. Each call builds a new
 * handler with the default system proxy, a three-minute timeout and the caller's CookieContainer,
 * so cookies from earlier calls are sent again. AllGetUpdateCardList returns the sync records for
 * a revision. AllGetCard reads a multipart body whose first part is JSON holding sync, card,
 * address and extension records, and whose optional second part becomes the response message.
 */
using Codeplex.Data;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
	public partial class CardSyncMethod
	{
		//ベースアドレス
		public static string baseaddress = "https://cardsync.example/card_sync/";
		//プロクシアドレス
		public static string proxy_address = "";
		//プロクシアカウント
		public static string proxy_account = "";
		//プロクシパスワード
		public static string proxy_password = "";

		/// <summary>
		/// カード更新一覧を取得
		/// </summary>
		/// <param name="cookies">Cookieコンテナ</param>
		/// <param name="revision_num">通知IDリビジョン番号</param>
		/// <returns>レスポンス</returns>
		public async static Task<Response> AllGetUpdateCardList(CookieContainer cookies, long revision_num)
		{
			// The list stays empty unless the server answers OK.
			List<SyncDataCard> syncdatalist = new List<SyncDataCard>();
			// The revision goes into the path, so revision 42 ends the URI with
			// card_all_difflist/42.
			Uri uri = new Uri($"{baseaddress}service/card_all_difflist/{revision_num}");
			try
			{
				using (HttpClientHandler hdlr = new HttpClientHandler())
				using (HttpClient client = new HttpClient(hdlr))
				{
					client.Timeout = new TimeSpan(0, 3, 0);//タイムアウト３分
					hdlr.Proxy = WebRequest.DefaultWebProxy;
					// The credential is built from the static proxy_account and proxy_password
					// fields, so these must be set before the call.
					hdlr.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);
					// Handing over the caller's container lets cookies set by this response be
					// stored back into it for later calls.
					hdlr.CookieContainer = cookies;

					using (HttpResponseMessage response = await client.GetAsync(uri))
					{
						// The body is read before the status check, so it is consumed for error
						// responses too.
						string content = await response.Content.ReadAsStringAsync();
						if (response.StatusCode == HttpStatusCode.OK)
						{
							// Each syncdatalist element is copied field by field, and
							// correct_status is cast explicitly to turn the dynamic value into an
							// int.
							var json = DynamicJson.Parse(content);
							foreach (var row in json.syncdatalist)
							{
								syncdatalist.Add(new SyncDataCard()
								{
									sync_id = row.sync_id,
									revision = row.revision,
									delete_flag = row.delete_flag,
									modify_datetime = row.modify_datetime,
									share_flag = row.share_flag,
									correct_request = row.correct_request,
									correct_status = (int)row.correct_status,
									owner_username = row.owner_username,
								});
							}
							return new Response()
							{
								StatusCode = response.StatusCode,
								SyncDataCardList = syncdatalist
							};
						}
						else
						{
							// A non-OK status returns only the code, with no list attached.
							return new Response()
							{
								StatusCode = response.StatusCode
							};
						}
					}
				}
			}
			catch (InvalidOperationException e)
			{
				// Each catch rethrows, so these exceptions reach the caller, and other exception
				// types pass through uncaught as well.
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

		/// <summary>
		/// カード情報全レコードを取得
		/// </summary>
		/// <param name="cookies">Cookieコンテナ</param>
		/// <param name="sync_id">同期ID</param>
		/// <returns>レスポンス</returns>
		public async static Task<Response> AllGetCard(CookieContainer cookies, string sync_id)
		{
			// This is filled only on an OK status but is returned for every status, so callers get
			// an empty CardAll rather than null.
			CardAll card_all = new CardAll();
			//送信アドレス
			Uri uri = new Uri($"{baseaddress}service/card_all/?sync_id={sync_id}");
			try
			{
				using (HttpClientHandler hdlr = new HttpClientHandler())
				using (HttpClient client = new HttpClient(hdlr))
				{
					client.Timeout = new TimeSpan(0, 3, 0);//タイムアウト３分
					hdlr.Proxy = WebRequest.DefaultWebProxy;
					hdlr.Proxy.Credentials = new NetworkCredential(proxy_account, proxy_password);
					hdlr.CookieContainer = cookies;

					using (HttpResponseMessage response = await client.GetAsync(uri))
					{
						//マルチパートの取得
						string multipart = await response.Content.ReadAsStringAsync();
						//マルチパートの解析
						List<string> body = await Task.Run(() => ResponseContent.ReadAsMultiPart(multipart));
						// The multipart split happens before this check, so the body is parsed
						// even when the status is not OK.
						if (response.StatusCode == HttpStatusCode.OK)
						{
							// The JSON is expected in the first part, so indexing needs at least
							// one part.
							var json = DynamicJson.Parse(body[0]);
							foreach (var row in json.syncdatalist)
							{
								card_all.addSyncData(new SyncDataCard()
								{
									sync_id = row.sync_id,
									revision = row.revision,
									delete_flag = row.delete_flag,
									modify_datetime = row.modify_datetime,
									share_flag = row.share_flag,
									correct_request = row.correct_request,
									correct_status = (int)row.correct_status,
									owner_username = row.owner_username
								});
							}

							foreach (var row in json.cardreclist)
							{
								// Card records are keyed by card_id, and ItemCategory comes from
								// file_no here, whereas extension records take item_category.
								Card card = new Card(row.card_id);
								card.Revision = row.revision;
								card.DeleteFlag = row.delete_flag;
								card.ShareFlg = row.share_flag;
								card.ShareUsername = row.share_username;
								card.ModifyDatetime = row.modify_datetime;
								card.ModifyUsername = row.modify_username;
								card.FolderCode = row.folder_code;
								card.CardCode = row.card_code;
								card.LastName = row.lastname;
								card.FirstName = row.firstname;
								card.MiddleName = row.middlename;
								card.NamePrefix = row.name_prefix;
								card.NameSuffix = row.name_suffix;
								card.LastNameKana = row.lastname_pronunciation;
								card.FirstNameKana = row.firstname_pronunciation;
								card.MiddleNameKana = row.middlename_pronunciation;
								card.CompanyName = row.organization;
								card.DepartmentName = row.department_name;
								card.Country = row.country;
								card.Nickname = row.nickname;
								card.ReadingOrder = row.reading_order;
								card.ItemCategory = row.file_no;
								card_all.addCard(card);
							}

							foreach (var row in json.addressreclist)
							{
								Address address = new Address(row.card_id, row.address_id);
								address.Revision = row.revision;
								address.DeleteFlag = row.delete_flag;
								address.AddressLabel = row.address_label;
								address.FormattedAddress = row.human_address;
								// IsPostalAddress is true only when change_flag_origin equals 2,
								// and the raw value is also kept in OrgShowFlag.
								if (row.change_flag_origin == 2)
								{
									address.IsPostalAddress = true;
								}
								else
								{
									address.IsPostalAddress = false;
								}

								address.Postcode = row.postal_code;
								// address1 maps to State, address2 to Street and address3 to City,
								// while StreetAddress is always left blank.
								address.State = row.address1;
								address.Street = row.address2;
								address.StreetAddress = "";
								address.City = row.address3;
								address.Org = row.organization;
								address.Country = row.country;
								address.OrgShowFlag = row.change_flag_origin;
								card_all.addAddress(address);
							}

							foreach (var row in json.extreclist)
							{
								CardExt card_ext = new CardExt(row.card_id);
								card_ext.Revision = row.revision;
								card_ext.DeleteFlag = row.delete_flag;
								card_ext.ShareFlg = row.share_flag;
								card_ext.ShareUsername = row.share_username;
								card_ext.ModifyDatetime = row.modify_datetime;
								card_ext.ModifyUsername = row.modify_username;
								card_ext.Gender = row.gender;
								card_ext.ItemCategory = row.item_category;
								card_ext.Version = row.version;
								card_all.addCardExt(card_ext);
							}
						}

						// ResponseMessage takes the second part when there is one: a body with two
						// parts gives body[1], and a body with one part gives an empty string.
						return new Response()
						{
							StatusCode = response.StatusCode,
							CardAll = card_all,
							ResponseMessage = body.Count >= 2 ? body[1] : string.Empty
						};
					}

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
}
