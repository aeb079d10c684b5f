using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Azukeru;
using Azukeru.Properties;
using Stubs;
using Xunit;

namespace Azukeru.Tests
{
    /// <summary>
    /// The stand-in started in-process on a free port, with an UploadClient pointed at it through the ServerURL
    /// setting, and a Main joined to them the way Main_Load joins them (Main_Load itself reads the process's own
    /// arguments, so the tests that need the whole start run Azukeru.exe).
    /// </summary>
    internal sealed class Site : IDisposable
    {
        public const string Password = "pw&secret";

        private Process exe;

        public Site(long capacity = 1 << 20)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.Folder = Path.Combine(Path.GetTempPath(), "azukeru-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            this.Csv = Path.Combine(this.Folder, "list.csv");
            File.WriteAllText(this.Csv, string.Empty);
            this.Server = new StorageServer(port, Path.Combine(this.Folder, "data"), capacity, "user:" + Password, "guest:pw:unregistered");
            this.Server.Start();
            this.Url = "http://127.0.0.1:" + port;
            Settings.Default["ServerURL"] = this.Url;
            this.Client = new UploadClient(0);
            this.Client.SetLogPath(this.Csv);
        }

        public StorageServer Server { get; }

        public UploadClient Client { get; }

        public string Url { get; }

        /// <summary>Folder of the CSV and the logs.</summary>
        public string Folder { get; }

        public string Csv { get; }

        /// <summary>The account's マイフォルダ on the stand-in's disk, or a folder below it.</summary>
        public string MyFolder(params string[] names)
        {
            return Path.Combine(new[] { this.Server.DataFolder, "user", "マイフォルダ" }.Concat(names).ToArray());
        }

        /// <summary>
        /// Logs in, lists the root and enters マイフォルダ and then each named folder with Main's own GetFolderInfo and
        /// GetSpecifiedFolder, as Main_Load does.
        /// </summary>
        public Main Start(params string[] path)
        {
            Main main = new Main();
            Set(main, "uploadClient", this.Client);
            Set(main, "usageInfo", this.Client.GetInstance_UsageInfo());
            Set(main, "uriList", new UriList(0));
            Set(main, "logWriter", new LogWriter(this.Csv, "clientLog.txt"));
            Set(main, "id", "user");
            Set(main, "password", Password);
            Assert.Equal(StateList.SUCCESS, this.Client.Login("user", Password));
            Assert.Equal(StateList.SUCCESS, this.Client.GetFolderList(true, null, "folder"));
            foreach (string name in new[] { "マイフォルダ" }.Concat(path))
            {
                Set(main, "folderArrayList", Call(main, "GetFolderInfo"));
                Assert.True((bool)Call(main, "GetSpecifiedFolder", name, null));
            }

            return main;
        }

        /// <summary>Starts Azukeru.exe with its config pointed at this stand-in; Dispose ends it.</summary>
        public Process StartExe(string args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Azukeru.exe");
            string config = File.ReadAllText(exe + ".config");
            File.WriteAllText(exe + ".config", Regex.Replace(config, "<value>[^<]*</value>", "<value>" + this.Url + "</value>"));
            this.exe = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false });
            return this.exe;
        }

        /// <summary>Waits up to a minute until the stand-in's request lines satisfy the condition.</summary>
        public void WaitFor(Func<string[], bool> condition)
        {
            for (int i = 0; i < 600 && !condition(this.Server.Requests); i++)
            {
                Thread.Sleep(100);
            }

            Assert.True(condition(this.Server.Requests), string.Join("\n", this.Server.Requests));
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public void Dispose()
        {
            if (this.exe != null && !this.exe.HasExited)
            {
                this.exe.Kill();
                this.exe.WaitForExit();
            }

            this.exe?.Dispose();

            this.Server.Stop();
            Directory.Delete(this.Folder, true);
        }
    }
}
