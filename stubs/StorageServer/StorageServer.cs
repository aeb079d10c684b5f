// Stand-in for the cloud storage service's HTTP API ("/service/fbs/...") that part 001 (Azukeru: UploadClient and
// the thumbnail download in Main) calls. The service cannot be had here, so this small server does the same work on
// plain http at 127.0.0.1: accounts given at start, sessions in the X-FBS-Session-id header, a folder tree per account
// kept on disk under the data folder, uploads of the multipart body part 001 sends, tags with their last use time,
// usage of the stored bytes against a capacity given at start, and a blank placeholder thumbnail per folder and file.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;

    /// <summary>
    /// HttpListener server for the calls of part 001. Requests are served one at a time on one thread.
    /// </summary>
    public class StorageServer
    {
        // Codes sent in X-FBS-Error-Code with an empty body. They stay below 256, so an exit code that
        // part 001 passes on (/a mode) reads the same under Linux.
        public const int INTERNAL_ERROR = 100;      // 500: unexpected failure in the stand-in
        public const int LOGIN_FAILED = 101;        // 401: unknown login id or wrong password
        public const int NO_SESSION = 102;          // 401: no X-FBS-Session-id header
        public const int UNKNOWN_SESSION = 103;     // 401: session unknown or ended by logout
        public const int UNKNOWN_FOLDER = 104;      // 404: folder id unknown or of another account
        public const int INVALID_FOLDER_NAME = 105; // 400: folder name empty, "."/"..", or not a valid file name
        public const int FOLDER_EXISTS = 106;       // 409: the parent already holds that name
        public const int BAD_UPLOAD = 107;          // 400: no boundary, no upload_file part or no file name
        public const int OVER_CAPACITY = 108;       // 413: the upload would pass the capacity
        public const int NOT_FOUND = 109;           // 404: no such call

        private const string BasePath = "/service/fbs/";

        private readonly int port;
        private readonly long capacity;
        private readonly Dictionary<string, string[]> accounts = new Dictionary<string, string[]>();
        /// <summary>
        /// Session id to login id. Login never checks for an open session, so one account may hold
        /// many, and a session ends only by DELETE login.
        /// </summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        /// <summary>
        /// Tags and both id maps live only in memory, so a restart keeps the files on disk but
        /// loses the tags, and ids are dealt again from 1 in the order entries are first listed.
        /// </summary>
        private readonly Dictionary<string, SortedDictionary<string, DateTime>> tags = new Dictionary<string, SortedDictionary<string, DateTime>>();
        private readonly Dictionary<string, string> idToPath = new Dictionary<string, string>();
        private readonly Dictionary<string, string> pathToId = new Dictionary<string, string>();
        private readonly List<string> log = new List<string>();
        private HttpListener listener;
        private Thread thread;
        /// <summary>
        /// One blank white 48×48 PNG, made in Start, answers for every thumbnail id.
        /// </summary>
        private byte[] thumbnail;

        /// <summary>
        /// Accounts are "loginId:password" or "loginId:password:unregistered".
        /// </summary>
        public StorageServer(int port, string dataFolder, long capacity, params string[] accounts)
        {
            this.port = port;
            this.capacity = capacity;
            this.DataFolder = Path.GetFullPath(dataFolder);
            foreach (string spec in accounts)
            {
                bool registered = !spec.EndsWith(":unregistered");
                string s = registered ? spec : spec.Substring(0, spec.Length - ":unregistered".Length);
                int colon = s.IndexOf(':');
                this.accounts[s.Substring(0, colon)] = new[] { s.Substring(colon + 1), registered ? "1" : "0" };
            }
        }

        /// <summary>
        /// Full path of the data folder; each account's tree is DataFolder/loginId/マイフォルダ/...
        /// </summary>
        public string DataFolder { get; private set; }

        /// <summary>
        /// One line per request served: "METHOD /path -> status [error code]".
        /// </summary>
        public string[] Requests
        {
            get { lock (this.log) { return this.log.ToArray(); } }
        }

        public void Start()
        {
            using (Bitmap bmp = new Bitmap(48, 48))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                }

                bmp.Save(ms, ImageFormat.Png);
                this.thumbnail = ms.ToArray();
            }

            foreach (string id in this.accounts.Keys)
            {
                Directory.CreateDirectory(Path.Combine(this.AccountDir(id), "マイフォルダ", "スマートフォンフォルダ"));
                Directory.CreateDirectory(Path.Combine(this.AccountDir(id), "マイフォルダ", "メールアップロードフォルダ"));
            }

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
            byte[] body = new byte[0];
            string session = null;
            string type = "text/xml; charset=utf-8";
            int code = 0;
            try
            {
                byte[] input;
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    input = ms.ToArray();
                }

                object reply = this.Route(req, input, ref session);
                if (reply is byte[])
                {
                    body = (byte[])reply;
                    type = "image/png";
                }
                else if (reply != null)
                {
                    body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + ((XElement)reply).ToString(SaveOptions.DisableFormatting));
                }
            }
            catch (Exception e)
            {
                FbsException fe = e as FbsException ?? new FbsException(500, INTERNAL_ERROR, e.GetType().Name);
                res.StatusCode = fe.Status;
                res.Headers.Set("X-FBS-Error-Code", fe.Code.ToString());
                res.Headers.Set("X-FBS-Error-String", fe.Message);
                code = fe.Code;
                session = null;
                body = new byte[0];
            }

            if (session != null)
            {
                res.Headers.Set("X-FBS-Session-id", session);
            }

            string line = string.Format("{0} {1} -> {2}{3}", req.HttpMethod, req.Url.AbsolutePath, res.StatusCode, code != 0 ? " " + code : string.Empty);
            lock (this.log)
            {
                this.log.Add(line);
            }

            Console.WriteLine(line);
            if (body.Length > 0)
            {
                res.ContentType = type;
            }

            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        private object Route(HttpListenerRequest req, byte[] input, ref string session)
        {
            string path = req.Url.AbsolutePath;
            string[] parts = path.StartsWith(BasePath) ? path.Substring(BasePath.Length).Split('/') : new[] { path };
            string id = null;
            // The second segment, unless it is list, becomes {id}: "folder/7/upload" matches
            // "folder/{id}/upload" with id 7, while "folder/list" stays as it is.
            if (parts.Length >= 2 && parts[1] != "list")
            {
                id = parts[1];
                parts[1] = "{id}";
            }

            switch (req.HttpMethod + " " + string.Join("/", parts))
            {
                case "POST login":
                    return this.Login(input, ref session);
                case "GET login":
                    session = req.Headers["X-FBS-Session-id"];
                    return new XElement("response", new XElement("account_id", this.Account(req)));
                case "DELETE login":
                    this.Account(req);
                    this.sessions.Remove(req.Headers["X-FBS-Session-id"]);
                    return null;
                case "GET usage":
                    return this.Usage(this.Account(req));
                case "GET tag":
                    return this.TagList(this.Account(req));
                case "GET folder/list":
                    return this.List(this.Account(req), null);
                case "GET folder/{id}/list":
                    return this.List(this.Account(req), id);
                case "POST folder/{id}":
                    return this.CreateFolder(this.Account(req), id, input);
                case "POST folder/{id}/upload":
                    return this.Upload(this.Account(req), id, req.ContentType, input);
                case "GET thumb/{id}":
                    // Fetched by part 001 with a plain WebClient, so no session is asked for.
                    if (!this.idToPath.ContainsKey(id))
                    {
                        throw new FbsException(404, NOT_FOUND, "no such thumbnail");
                    }

                    // The id is not checked against any account, so every id handed out gives the
                    // same image.
                    return this.thumbnail;
                default:
                    throw new FbsException(404, NOT_FOUND, "no such call");
            }
        }

        private XElement Login(byte[] input, ref string session)
        {
            Dictionary<string, string> form = Form(input);
            string id, password;
            string[] account;
            form.TryGetValue("login_id", out id);
            form.TryGetValue("password", out password);
            if (id == null || !this.accounts.TryGetValue(id, out account) || account[0] != password)
            {
                throw new FbsException(401, LOGIN_FAILED, "wrong login id or password");
            }

            session = Guid.NewGuid().ToString("N");
            this.sessions[session] = id;
            // authority and user_status are fixed at 1 for every account; only registration
            // follows the account spec, 0 for one ending in :unregistered.
            return new XElement(
                "response",
                new XElement("account_id", id),
                new XElement("registration", account[1]),
                new XElement("authority", 1),
                new XElement("user_status", 1));
        }

        private string Account(HttpListenerRequest req)
        {
            string session = req.Headers["X-FBS-Session-id"];
            string id;
            if (string.IsNullOrEmpty(session))
            {
                throw new FbsException(401, NO_SESSION, "no session");
            }

            if (!this.sessions.TryGetValue(session, out id))
            {
                throw new FbsException(401, UNKNOWN_SESSION, "unknown session");
            }

            return id;
        }

        private XElement Usage(string account)
        {
            long used = this.Used(account);
            double rate = Math.Min(100.0, used * 100.0 / this.capacity);
            return new XElement(
                "response",
                new XElement("capacity", this.capacity),
                new XElement("used_capacity", used),
                new XElement("free_space", Math.Max(0, this.capacity - used)),
                new XElement("used_rate", rate.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        private XElement TagList(string account)
        {
            SortedDictionary<string, DateTime> list = this.Tags(account);
            return new XElement(
                "response",
                new XElement(
                    "tags",
                    new XAttribute("count", list.Count),
                    list.Select(t => new XElement(
                        "tag",
                        new XElement("tag_name", t.Key),
                        new XElement("use_time", t.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))))));
        }

        /// <summary>
        /// Folders of the folder (null: the account's root), then its files, each by name.
        /// </summary>
        private XElement List(string account, string id)
        {
            string dir = id == null ? this.AccountDir(account) : this.Folder(account, id);
            List<string> folders = Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal).ToList();
            List<string> files = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToList();
            return new XElement(
                "response",
                new XElement("folders", new XAttribute("count", folders.Count), folders.Select(d => this.Entry(account, d, true))),
                new XElement("files", new XAttribute("count", files.Count), files.Select(f => this.Entry(account, f, false))));
        }

        private XElement CreateFolder(string account, string parentId, byte[] input)
        {
            string parent = this.Folder(account, parentId);
            string name;
            Form(input).TryGetValue("folder_name", out name);
            // Under Linux Path.GetInvalidFileNameChars holds only the null character and '/', so
            // the backslash is refused apart.
            if (string.IsNullOrWhiteSpace(name) || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains("\\"))
            {
                throw new FbsException(400, INVALID_FOLDER_NAME, "empty or invalid folder name");
            }

            string path = Path.Combine(parent, name);
            if (Directory.Exists(path) || File.Exists(path))
            {
                throw new FbsException(409, FOLDER_EXISTS, "name already used");
            }

            Directory.CreateDirectory(path);
            return new XElement("response", this.Entry(account, path, true));
        }

        /// <summary>
        /// Takes the multipart body of UploadClient.FileUpload: one upload_file part and any number of tag[] parts.
        /// </summary>
        private XElement Upload(string account, string folderId, string contentType, byte[] input)
        {
            string folder = this.Folder(account, folderId);
            Match boundary = Regex.Match(contentType ?? string.Empty, "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
            {
                throw new FbsException(400, BAD_UPLOAD, "no boundary");
            }

            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] nextDelimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
            string fileName = null;
            byte[] data = null;
            List<string> tagsIn = new List<string>();
            int pos = IndexOf(input, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                int headEnd = IndexOf(input, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int end = headEnd < 0 ? -1 : IndexOf(input, nextDelimiter, headEnd + 4);
                // The loop ends at the closing delimiter (two dashes after the boundary) or at a
                // part lacking a header end or a following delimiter; parts read before that are
                // kept.
                if (end < 0 || (input[start] == '-' && input[start + 1] == '-'))
                {
                    break;
                }

                string head = Encoding.UTF8.GetString(input, start, headEnd - start);
                byte[] content = new byte[end - headEnd - 4];
                Array.Copy(input, headEnd + 4, content, 0, content.Length);
                string name = Regex.Match(head, "[; ]name=\"([^\"]*)\"").Groups[1].Value;
                Match file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (name == "upload_file" && file.Success)
                {
                    fileName = Path.GetFileName(file.Groups[1].Value);
                    data = content;
                }
                else if (name == "tag[]")
                {
                    tagsIn.Add(Encoding.UTF8.GetString(content));
                }

                pos = end + 2;
            }

            if (data == null || string.IsNullOrEmpty(fileName))
            {
                throw new FbsException(400, BAD_UPLOAD, "no upload_file part");
            }

            string target = Path.Combine(folder, fileName);
            // A same-named file is replaced, so only the size change counts: capacity 100, used
            // 90, a 20-byte file replaced by 25 bytes gives 90 - 20 + 25 = 95, within capacity.
            long replaced = File.Exists(target) ? new FileInfo(target).Length : 0;
            if (this.Used(account) - replaced + data.Length > this.capacity)
            {
                throw new FbsException(413, OVER_CAPACITY, "over capacity");
            }

            File.WriteAllBytes(target, data);
            DateTime now = DateTime.Now;
            // Empty tags are skipped; a tag seen again only has its use time moved to now, and no
            // tag is tied to the uploaded file.
            foreach (string tag in tagsIn.Where(t => t.Length > 0))
            {
                this.Tags(account)[tag] = now;
            }

            return new XElement("response", this.Entry(account, target, false));
        }

        private XElement Entry(string account, string path, bool folder)
        {
            string id;
            if (!this.pathToId.TryGetValue(path, out id))
            {
                id = (this.idToPath.Count + 1).ToString();
                this.pathToId[path] = id;
                this.idToPath[id] = path;
            }

            XElement entry = new XElement(
                folder ? "folder" : "file",
                new XElement("file_id", id),
                new XElement("file_path", "//" + path.Substring(this.AccountDir(account).Length + 1).Replace('\\', '/')),
                new XElement(folder ? "folder_name" : "file_name", Path.GetFileName(path)));
            if (!folder)
            {
                entry.Add(new XElement("file_size", new FileInfo(path).Length));
            }

            entry.Add(new XElement("thumb_url", BasePath + "thumb/" + id));
            return entry;
        }

        private string Folder(string account, string id)
        {
            string path;
            string root = this.AccountDir(account) + Path.DirectorySeparatorChar;
            // The account root has no id, so folders and uploads go only into folders below it
            // whose ids were given out; the prefix test stops one account from using another's
            // ids.
            if (id == null || !this.idToPath.TryGetValue(id, out path) || !Directory.Exists(path) || !path.StartsWith(root))
            {
                throw new FbsException(404, UNKNOWN_FOLDER, "unknown folder");
            }

            return path;
        }

        private string AccountDir(string account)
        {
            return Path.Combine(this.DataFolder, account);
        }

        private long Used(string account)
        {
            return Directory.GetFiles(this.AccountDir(account), "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
        }

        private SortedDictionary<string, DateTime> Tags(string account)
        {
            if (!this.tags.ContainsKey(account))
            {
                this.tags[account] = new SortedDictionary<string, DateTime>(StringComparer.Ordinal);
            }

            return this.tags[account];
        }

        private static Dictionary<string, string> Form(byte[] input)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in Encoding.UTF8.GetString(input).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }

            return form;
        }

        private static int IndexOf(byte[] data, byte[] find, int from)
        {
            for (int i = from; i <= data.Length - find.Length; i++)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j])
                {
                    j++;
                }

                if (j == find.Length)
                {
                    return i;
                }
            }

            return -1;
        }

        private class FbsException : Exception
        {
            public FbsException(int status, int code, string text) : base(text)
            {
                this.Status = status;
                this.Code = code;
            }

            public int Status { get; private set; }

            public int Code { get; private set; }
        }
    }
}
