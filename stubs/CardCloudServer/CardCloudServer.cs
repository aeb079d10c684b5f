// Stand-in for the card cloud service's HTTP API that part 002 (CardSyncClient: SyncClient's login and sync, and the
// logout at its end, through CardSyncMethod) calls. The service cannot be had here, so this small server does the same
// work on plain http at 127.0.0.1. Its data file (JSON) stands for the cloud's database and is read at every request,
// so an edit to it (another device changing the cloud) shows at the next sync:
//   {"accounts": [{"user", "token", "max_count"}, {"group", "user", "token", "max_count"}, ...],
//    "cards":    [{"owner", "sync_id", "revision", "create_datetime_card", "update_datetime_card", "delete_flag",
//                  "share_flag", "correct_request", "correct_status", "card", "ext", "image1", "image2"}, ...],
//    "records":  [{"owner", "sync_id", "card_sync_id", "revision", "update_datetime_card", "delete_flag",
//                  "record_datetime1", "record_datetime2", "record_subject", "record_keyword", "record_keywordcolor",
//                  "record_memo"}, ...]}
// An account is a user, or a group's sub-user; it may also give share_service, addmobile_service, correct_service,
// correct_target (numbers) and expire_plan_datetime. "owner" is the user of the account that holds the card or detail;
// times are "yyyy/MM/dd HH:mm:ss"; "card" and "ext" are the objects that CardSyncMethod.GetCard reads.
// Calls:
//   POST service/login (form user, token; or groupname, subuser, token): 200 and a session cookie "sid"; 401 for an
//        unknown account or a wrong token; 409 while the account has a session open (one per account, until logout).
//   With the cookie (else 401): GET service/user_status/ (the account's status: use_count counts its live cards,
//        max_count comes from the account); GET service/diff_list/ and service/record_diff_list/ (its cards and card
//        details, {"syncdatalist": [...]}, each with owner_username and modify_datetime = update_datetime_card added);
//        GET service/logout (ends the session).
// A card's delete_ope is 0 while it is as created and 1 once it was changed (updated after its creation) or deleted;
// its record_delete is 1 for a changed live card and 0 otherwise, so SyncClient reads 0 as new, 1 with record_delete 0
// as deleted in the cloud, and both 1 as updated. A card detail's delete_ope is 1 once it is deleted.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// HttpListener server for the calls of part 002. Requests are served one at a time on one thread.
    /// </summary>
    public class CardCloudServer
    {
        private readonly int port;
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // sid -> user
        private readonly List<string> log = new List<string>();
        private HttpListener listener;
        private Thread thread;

        public CardCloudServer(int port, string dataFile)
        {
            this.port = port;
            this.DataFile = Path.GetFullPath(dataFile);
        }

        public string DataFile { get; private set; }

        /// <summary>
        /// One line per request served: "METHOD /path [user] -> status [note]".
        /// </summary>
        public string[] Requests
        {
            get { lock (this.log) { return this.log.ToArray(); } }
        }

        public void Start()
        {
            this.listener = new HttpListener();
            this.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", this.port));
            this.listener.Start();
            this.thread = new Thread(this.Serve) { IsBackground = true };
            this.thread.Start();
        }

        public void Stop()
        {
            this.listener.Close();
            this.thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }

                this.Handle(context.Request, context.Response);
            }
        }

        private void Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath, user = null, note = string.Empty;
            JObject reply = null;
            try
            {
                JObject data = JObject.Parse(File.ReadAllText(this.DataFile));
                Cookie cookie = req.Cookies["sid"];
                if (req.HttpMethod == "POST" && path == "/service/login")
                {
                    Dictionary<string, string> form = new StreamReader(req.InputStream).ReadToEnd().Split('&')
                        .Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
                    string group = form.ContainsKey("groupname") ? form["groupname"] : null;
                    user = group == null ? form["user"] : form["subuser"];
                    JObject account = data["accounts"].Children<JObject>().FirstOrDefault(a => (string)a["user"] == user && (string)a["group"] == group);
                    if (account == null || (string)account["token"] != form["token"])
                    {
                        res.StatusCode = 401;
                        note = "unknown account or wrong token";
                    }
                    else if (this.sessions.ContainsValue(user))
                    {
                        res.StatusCode = 409;
                        note = "a session of this account is open";
                    }
                    else
                    {
                        string sid = Guid.NewGuid().ToString("N");
                        this.sessions[sid] = user;
                        res.AppendCookie(new Cookie("sid", sid, "/"));
                        note = "session opened";
                    }

                    note += group == null ? string.Empty : " (group " + group + ")";
                }
                else if (req.HttpMethod != "GET" || cookie == null || !this.sessions.TryGetValue(cookie.Value, out user))
                {
                    res.StatusCode = 401;
                    note = "no session";
                }
                else if (path == "/service/user_status/")
                {
                    reply = Status(data, user);
                }
                else if (path == "/service/diff_list/" || path == "/service/record_diff_list/")
                {
                    bool cards = path == "/service/diff_list/";
                    JArray list = new JArray(data[cards ? "cards" : "records"].Children<JObject>().Where(c => (string)c["owner"] == user).Select(c => Item(c, cards)));
                    reply = new JObject { ["syncdatalist"] = list };
                    note = list.Count + " items";
                }
                else if (path == "/service/logout")
                {
                    this.sessions.Remove(cookie.Value);
                    note = "session closed";
                }
                else
                {
                    res.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                res.StatusCode = 500;
                note = e.GetType().Name + ": " + e.Message;
                reply = null;
            }

            string line = string.Format("{0} {1}{2} -> {3} {4}", req.HttpMethod, path, user == null ? string.Empty : " " + user, res.StatusCode, note).TrimEnd();
            lock (this.log)
            {
                this.log.Add(line);
            }

            Console.WriteLine(line);
            byte[] body = reply == null ? new byte[0] : Encoding.UTF8.GetBytes(reply.ToString());
            if (reply != null)
            {
                res.ContentType = "application/json; charset=utf-8";
            }

            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        // The 15 keys of the client's UserStatus.
        private static JObject Status(JObject data, string user)
        {
            JObject account = data["accounts"].Children<JObject>().First(a => (string)a["user"] == user);
            List<JObject> live = data["cards"].Children<JObject>().Where(c => (string)c["owner"] == user && !(bool)c["delete_flag"]).ToList();
            Func<string, JToken> number = key => account[key] ?? 0;
            return new JObject
            {
                ["accountname"] = account["group"] ?? user,
                ["subaccount"] = account["group"] == null ? string.Empty : user,
                ["username"] = user,
                ["group_name"] = account["group"] ?? string.Empty,
                ["max_count"] = account["max_count"],
                ["share_service"] = number("share_service"),
                ["addmobile_service"] = number("addmobile_service"),
                ["correct_service"] = number("correct_service"),
                ["use_count"] = live.Count,
                ["use_share"] = live.Count(c => (bool)c["share_flag"]),
                ["use_correct_service"] = live.Count(c => (bool)c["correct_request"]),
                ["last_modify_datetime"] = live.Max(c => (string)c["update_datetime_card"]),
                ["last_correct_datetime"] = null,
                ["expire_plan_datetime"] = account["expire_plan_datetime"],
                ["correct_target"] = number("correct_target"),
            };
        }

        private static JObject Item(JObject stored, bool card)
        {
            JObject item = (JObject)stored.DeepClone();
            item.Remove("owner");
            item["owner_username"] = stored["owner"];
            item["modify_datetime"] = stored["update_datetime_card"];
            bool deleted = (bool)stored["delete_flag"];
            if (!card)
            {
                item["delete_ope"] = deleted ? 1 : 0;
                return item;
            }

            bool changed = DateTime.Parse((string)stored["update_datetime_card"]) > DateTime.Parse((string)stored["create_datetime_card"]);
            item["delete_ope"] = deleted || changed ? 1 : 0;
            item["record_delete"] = changed && !deleted ? 1 : 0;
            return item;
        }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: CardCloudServer.exe <port> <data file>");
                return 1;
            }

            CardCloudServer server = new CardCloudServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("CardCloudServer on http://127.0.0.1:{0}/ data {1}", args[0], server.DataFile);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
