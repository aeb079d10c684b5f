/*
 * Uploads one card record and its attached files to a server as a single multipart form POST and
 * returns the status code and body. Before sending, a cookie built from stored user settings is
 * placed in the caller's container, and the HTTP handler sends it with the request. Optional files
 * are read as base64 through Utility tasks that start early and are awaited only when their part
 * is added. The fixed text parts go first, then whichever optional files exist, then three face
 * images. Any exception is logged to the sync log and the main form's log box, then rethrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Jp.Velrenia.Cloud.CardSyncClient.FrmMain;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
	public partial class CardSyncMethod
	{
		public static async Task<Response> PostCardAll(Uri uri, CookieContainer cookies, CardAll cardAll)
		{
			try
			{
				DebugLog("pcs-api", "PostCardAll");

				// The cookie value is the profile's user id and password joined by a URL-encoded
				// comma; it is set for CookieHostUri, while the dump below reads the container for
				// HostUri.
				cookies.SetCookies(ManagementProcedure.CookieHostUri,
				   Utility.GetProfileValue("SETTING", "USER_ID") + "%2C" + Utility.GetProfileValue("SETTING", "USER_PASS"));
				ManagementProcedure.DumpCookie(ManagementProcedure.HostUri, cookies);

				// The handler uses the caller's container, so the cookie set above goes out with
				// the POST and any cookies the server returns land back in that same container.
				var hc = new HttpClientHandler { CookieContainer = cookies };
				// Disposing the multipart content also disposes every part added to it and their
				// memory streams, and disposing the client disposes this handler.
				using (var client = new HttpClient(hc))
				using (var multiPartContent = new MultipartFormDataContent())
				{
					// Each read is started here but awaited later, so up to three file reads can
					// run while the text parts are built; a null name starts no read and adds no
					// part.
					Task<string> stringCookingLicense = null;
					if (null != cardAll.CookingLicenseName)
					{
						stringCookingLicense = Utility.GetRawBase64(cardAll.CookingLicenseName);
					}

					Task<string> stringCookWorkPlaceName = null;
					if (null != cardAll.CookWorkPlaceName)
					{
						stringCookWorkPlaceName = Utility.GetRawBase64(cardAll.CookWorkPlaceName);
					}

					Task<string> stringWorkPlaceName = null;
					if (null != cardAll.WorkPlaceName)
					{
						stringWorkPlaceName = Utility.GetRawBase64(cardAll.WorkPlaceName);
					}

					// Content-Disposition: form-data; name card
					var cardContent = new StringContent(cardAll.Card);
					// Card and customer keep StringContent's default text/plain UTF-8 type; only
					// staff is marked as JSON. A null Card, StrCustomer or Staff makes
					// StringContent throw, which ends in the catch below.
					cardContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "card" };
					multiPartContent.Add(cardContent);

					// Content-Disposition: form-data; name customer
					var customerContent = new StringContent(cardAll.StrCustomer);
					customerContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "customer" };
					multiPartContent.Add(customerContent);

					// Content-Disposition: form-data; name staff
					var staffContent = new StringContent(cardAll.Staff);
					staffContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
					staffContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "staff" };
					multiPartContent.Add(staffContent);

					// Content-Disposition: form-data; name cookingLicense fileName
					if (null != stringCookingLicense)
					{
						// The base64 text is decoded straight back to bytes, so invalid base64
						// throws FormatException here and the whole upload fails.
						var cookingLicense = await stringCookingLicense;
						var stringCookingLicenseContent = new StreamContent(new MemoryStream(Convert.FromBase64String(cookingLicense)));
						stringCookingLicenseContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "cookingLicense", FileName = cardAll.CookingLicenseName };
						multiPartContent.Add(stringCookingLicenseContent);
					}

					// Content-Disposition: form-data; name cookWorkPlaceName fileName
					if (null != stringCookWorkPlaceName)
					{
						var cookWorkPlaceName = await stringCookWorkPlaceName;
						var stringCookWorkPlaceNameContent = new StreamContent(new MemoryStream(Convert.FromBase64String(cookWorkPlaceName)));
						stringCookWorkPlaceNameContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "cookWorkPlaceName", FileName = cardAll.CookWorkPlaceName };
						multiPartContent.Add(stringCookWorkPlaceNameContent);
					}

					// Content-Disposition: form-data; name workPlaceName fileName
					if (null != stringWorkPlaceName)
					{
						var workPlaceName = await stringWorkPlaceName;
						var stringWorkPlaceNameContent = new StreamContent(new MemoryStream(Convert.FromBase64String(workPlaceName)));
						stringWorkPlaceNameContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "workPlaceName", FileName = cardAll.WorkPlaceName };
						multiPartContent.Add(stringWorkPlaceNameContent);
					}

					// Content-Disposition: form-data; name decryptedFaceImage; filename decryptedFaceImage.jpg
					var decryptedFaceImageContent = new StreamContent(new MemoryStream(cardAll.DecryptedFaceImage));
					decryptedFaceImageContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "decryptedFaceImage", FileName = "decryptedFaceImage.jpg" };
					multiPartContent.Add(decryptedFaceImageContent);

					// Content-Disposition: form-data; name bizzDecryptedFaceImage; filename bizzDecryptedFaceImage.jpg
					var bizzDecryptedFaceImage = new StreamContent(new MemoryStream(cardAll.BizzDecryptedFaceImage));
					bizzDecryptedFaceImage.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "bizzDecryptedFaceImage", FileName = "bizzDecryptedFaceImage.jpg" };
					multiPartContent.Add(bizzDecryptedFaceImage);

					// Content-Disposition: form-data; name cookDecryptedFaceImage; filename cookDecryptedFaceImage.jpg
					var cookDecryptedFaceImage = new StreamContent(new MemoryStream(cardAll.CookDecryptedFaceImage));
					cookDecryptedFaceImage.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "cookDecryptedFaceImage", FileName = "cookDecryptedFaceImage.jpg" };
					multiPartContent.Add(cookDecryptedFaceImage);

					// PostAsync does not throw on a non-success status, so error codes reach the
					// caller inside Response; the body is read before the response is disposed.
					using (var response = await client.PostAsync(uri, multiPartContent))
						return new Response(response.StatusCode, await response.Content.ReadAsStringAsync());
				}
			}
			catch (Exception ex)
			{
				ManagementProcedure.WriteCardSyncLog("PostCardAll failed.\n", ex);
				FrmMain.Instance.LogBox.AppendText(string.Format("PostCardAll error {0}\n", ex.ToString()));
				// A bare throw keeps the original stack trace after both log writes.
				throw;
			}
		}
	}
}
