using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jp.Velrenia.Cloud.CardSyncClient;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

namespace CardSyncClient.Tests
{
    /// <summary>
    /// The login, sync and cancel of part 002 as FrmMain joins them (ReconnectAsyncClient, AsyncClient, then
    /// LogoutGetAsync) against the stand-in card cloud server with stubs/CardCloudServer/sample.json, and their error
    /// paths. The controls need an X display (xvfb-run).
    /// </summary>
    public class SyncTests
    {
        private static readonly CardCloudServer Server = StartServer();
        private readonly Label label1 = new Label();
        private readonly ProgressBar progressBar1 = new ProgressBar();
        private readonly ProgressBar progressBar2 = new ProgressBar();

        // The tests' awaits go on without a message loop: controls made here must not install WinForms' own
        // synchronization context, whose posted continuations nothing would run.
        static SyncTests()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public SyncTests()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.json"), Server.DataFile, true);
        }

        // On a free port, found by the program the way it finds the real service: through the registry value that
        // MainDBConnectionMethod.GetRegistryKeyBaseaddress reads when CardSyncMethod is first used. The value is
        // written just for that moment and then put back as it was.
        private static CardCloudServer StartServer()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            CardCloudServer server = new CardCloudServer(port, Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
            server.Start();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BaseAddressKey()))
            {
                object old = key.GetValue("BaseAddress");
                key.SetValue("BaseAddress", "http://127.0.0.1:" + port + "/");
                RuntimeHelpers.RunClassConstructor(typeof(CardSyncMethod).TypeHandle);
                if (old == null)
                {
                    key.DeleteValue("BaseAddress");
                }
                else
                {
                    key.SetValue("BaseAddress", old);
                }
            }

            return server;
        }

        // The key GetRegistryKeyBaseaddress opens, taken from its own code (the first string it loads) so that the
        // key's name, the maker's product, is not repeated here.
        private static string BaseAddressKey()
        {
            MethodInfo method = typeof(MainDBConnectionMethod).GetMethod("GetRegistryKeyBaseaddress");
            byte[] il = method.GetMethodBody().GetILAsByteArray();
            int at = 0;
            while (il[at] != 0x72 || il[at + 4] != 0x70)
            {
                at++; // to the first ldstr, whose operand is a string token (0x70......)
            }

            return method.Module.ResolveString(BitConverter.ToInt32(il, at + 1));
        }

        // A new database from the schema whose SyncInformation row holds the account, as the card program leaves it.
        private static SyncClient NewClient(string user, string group, string token)
        {
            SyncClient client = CardDatabaseTests.OpenDatabase();
            Sql(client, "UPDATE SyncInformation SET [User] = ?, GroupName = ?, SyncToken = ? WHERE Id = 1", user, group, token);
            return client;
        }

        // SQLite's own SQL on the client's database file, beside the program's connection.
        private static object Sql(SyncClient client, string sql, params object[] values)
        {
            using (SqliteConnection sqlite = new SqliteConnection("Data Source=" + client.DB_path))
            using (SqliteCommand command = new SqliteCommand(sql, sqlite))
            {
                sqlite.Open();
                foreach (object value in values)
                {
                    command.Parameters.Add(new SqliteParameter { Value = value });
                }

                return command.ExecuteScalar();
            }
        }

        // One start of the program: log in, sync, and log out at the end, also when the sync throws.
        private async Task Sync(SyncClient client)
        {
            CookieContainer cookies = await client.ReconnectAsyncClient();
            try
            {
                await client.AsyncClient(cookies, progressBar1, progressBar2, label1, null);
            }
            finally
            {
                CardSyncMethod.LogoutGetAsync(cookies);
            }
        }

        [Fact]
        public async Task SubUserOfAGroupLogsInAndTheLogoutEndsTheSession()
        {
            SyncClient client = NewClient("hanako", "acme", "hanako-token");

            Assert.Equal(HttpStatusCode.OK, CardSyncMethod.LogoutGetAsync(await client.ReconnectAsyncClient()).StatusCode);
            // Without the logout the account's session would still be open (409).
            Assert.Equal(HttpStatusCode.OK, CardSyncMethod.LogoutGetAsync(await client.ReconnectAsyncClient()).StatusCode);
        }

        [Fact]
        public async Task SyncBringsTheCloudCardsAndTheirDetailsOnce()
        {
            SyncClient client = NewClient("taro@example.com", "", "taro-token");

            await Sync(client);

            Assert.Equal(2.0, Convert.ToDouble(Sql(client, "SELECT UseCount FROM SyncInformation")));
            Assert.Equal(100.0, Convert.ToDouble(Sql(client, "SELECT MaxCount FROM SyncInformation")));
            Assert.Equal("山田太郎", Sql(client, "SELECT Name FROM CardTable INNER JOIN SyncTable_Card ON CardTable.RecNo = SyncTable_Card.RecNo WHERE SyncID = '101'"));
            Assert.Equal("06-3333-4444", Sql(client, "SELECT Tel1 FROM AddressTable INNER JOIN SyncTable_Card ON AddressTable.RecNo = SyncTable_Card.RecNo WHERE SyncID = '102' AND PageNo = 1"));
            Assert.Equal(2L, Sql(client, "SELECT COUNT(*) FROM VisitTable"));
            Assert.Equal(20L, Sql(client, "SELECT COUNT(*) FROM ExtendFieldCheckTable"));

            // The card program adds a detail to each synced card (its IDs apart from the RecNos); the cloud's details
            // then come under their own card.
            Sql(client, "INSERT INTO RecordTable (ID, RecNo, [Date], [Memo]) SELECT RecNo + 10, RecNo, '2024-05-04 09:00:00', 'local' FROM SyncTable_Card");
            await Sync(client);
            await Sync(client);

            Assert.Equal(2L, Sql(client, "SELECT COUNT(*) FROM CardTable"));
            Assert.Equal(2L, Sql(client, "SELECT COUNT(*) FROM SyncTable_Card"));
            Assert.Equal(4L, Sql(client, "SELECT COUNT(*) FROM RecordTable"));
            Assert.Equal("102", Sql(client, "SELECT SyncTable_Card.SyncID FROM (SyncTable_Record INNER JOIN RecordTable ON SyncTable_Record.ID = RecordTable.ID) INNER JOIN SyncTable_Card ON RecordTable.RecNo = SyncTable_Card.RecNo WHERE SyncTable_Record.SyncID = '502'"));
            Assert.Equal("見積の依頼を受けた", Sql(client, "SELECT [Memo] FROM RecordTable INNER JOIN SyncTable_Record ON RecordTable.ID = SyncTable_Record.ID WHERE SyncID = '501'"));

            // A detail changed in the cloud after the card's last sync takes the cloud's revision.
            JObject data = JObject.Parse(File.ReadAllText(Server.DataFile));
            data["records"][0]["revision"] = 3;
            data["records"][0]["update_datetime_card"] = DateTime.Now.AddSeconds(1).ToString("yyyy/MM/dd HH:mm:ss");
            File.WriteAllText(Server.DataFile, data.ToString());
            await Sync(client);

            Assert.Equal("3", Sql(client, "SELECT RevisionID FROM SyncTable_Record WHERE SyncID = '501'"));
        }

        [Fact]
        public async Task CloudCardImagesLandInForeAndBackBesideTheDatabase()
        {
            SyncClient client = NewClient("taro@example.com", "", "taro-token");
            JObject data = JObject.Parse(File.ReadAllText(Server.DataFile));
            data["cards"][0]["image2"] = data["cards"][0]["image1"];
            data["cards"][0]["ext"]["imagefname2"] = "2024050110000001";
            File.WriteAllText(Server.DataFile, data.ToString());

            await Sync(client);

            string folder = Path.GetDirectoryName(client.DB_path);
            Assert.Equal("2024050110000000", Sql(client, "SELECT IMAGE1_DATA FROM CardTable INNER JOIN SyncTable_Card ON CardTable.RecNo = SyncTable_Card.RecNo WHERE SyncID = '101'"));
            Assert.Equal("2024050110000001", Sql(client, "SELECT IMAGE2_DATA FROM CardTable INNER JOIN SyncTable_Card ON CardTable.RecNo = SyncTable_Card.RecNo WHERE SyncID = '101'"));
            using (Image front = Image.FromFile(Path.Combine(folder, "Fore", "2024050110000000")))
            using (Image back = Image.FromFile(Path.Combine(folder, "Back", "2024050110000001")))
            {
                Assert.Equal(ImageFormat.Jpeg, front.RawFormat);
                Assert.Equal(new Size(91, 55), back.Size);
            }
        }

        // The start as the program runs it (FrmMain on its own message loop) with nothing listening at the base
        // address: the failure's message box comes (answered here with OK), then the window closes by itself.
        [Fact]
        public void AtAClosedPortTheFailureIsShownAndTheWindowClosesByItself()
        {
            string database = NewClient("taro@example.com", "", "taro-token").DB_path;
            string shown = null;
            Thread start = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new FormThreadContext());
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
                answer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms)
                    {
                        if (!(box is FrmMain))
                        {
                            shown = box.Text;
                            box.Close();
                            break;
                        }
                    }
                };
                answer.Start();
                Application.Run(new FrmMain(database, ""));
            });
            start.SetApartmentState(ApartmentState.STA);

            Server.Stop();
            try
            {
                start.Start();
                Assert.True(start.Join(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                Server.Start();
            }

            // Mono's message box gives its message as its Text: here the failed connection's own message.
            Assert.Equal("Connection refused", shown);
        }

        // Mono's WindowsFormsSynchronizationContext posts to the thread that first used it, here another test's; this
        // one posts to the thread that makes it, as Application.Run's context does in the program.
        private sealed class FormThreadContext : SynchronizationContext
        {
            private readonly Control control = new Control();

            public FormThreadContext()
            {
                this.control.CreateControl();
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                this.control.BeginInvoke(d, state);
            }
        }

        [Fact]
        public async Task CardChangedInTheCloudIsUpdatedAndCardDeletedThereIsFlagged()
        {
            SyncClient client = NewClient("taro@example.com", "", "taro-token");
            await Sync(client);
            JObject data = JObject.Parse(File.ReadAllText(Server.DataFile));
            string later = DateTime.Now.AddSeconds(1).ToString("yyyy/MM/dd HH:mm:ss");
            data["cards"][0]["card"]["title"] = "部長";
            data["cards"][0]["revision"] = 2;
            data["cards"][0]["update_datetime_card"] = later;
            data["cards"][1]["delete_flag"] = true;
            data["cards"][1]["update_datetime_card"] = later;
            File.WriteAllText(Server.DataFile, data.ToString());

            await Sync(client);

            Assert.Equal("部長", Sql(client, "SELECT Title FROM CardTable INNER JOIN SyncTable_Card ON CardTable.RecNo = SyncTable_Card.RecNo WHERE SyncID = '101'"));
            Assert.Equal("2", Sql(client, "SELECT RevisionID FROM SyncTable_Card WHERE SyncID = '101'"));
            Assert.Equal(true, Sql(client, "SELECT ServerDeleteFlag FROM SyncTable_Card WHERE SyncID = '102'"));
            Assert.Equal(true, Sql(client, "SELECT ConflictFlag FROM SyncTable_Card WHERE SyncID = '102'"));
            Assert.Equal(1.0, Convert.ToDouble(Sql(client, "SELECT UseCount FROM SyncInformation")));
        }

        [Fact]
        public async Task CancelEndsTheCountLoops()
        {
            SyncClient client = NewClient("taro@example.com", "", "taro-token");
            // Three cards changed locally, waiting for the upload count.
            Sql(client, "INSERT INTO SyncTable_Card (SyncID, RecNo, LastModified, ModifiedFlag) VALUES ('L1', 0, '2024-05-01', 1), ('L2', 0, '2024-05-01', 1), ('L3', 0, '2024-05-01', 1)");
            client._cancelRequested = true;

            await Sync(client);

            Assert.Equal(33, progressBar1.Value);
            Assert.Equal("カード明細 アップ:1 / 3", label1.Text);
        }

        [Fact]
        public async Task SecondClientWhileASessionIsOpenGetsTheConflict()
        {
            SyncClient first = NewClient("taro@example.com", "", "taro-token");
            // A user name with "@" logs in as that user even when a group name is set.
            SyncClient second = NewClient("taro@example.com", "acme", "taro-token");
            CookieContainer cookies = await first.ReconnectAsyncClient();
            try
            {
                await Assert.ThrowsAsync<LoginConflictException>(() => second.ReconnectAsyncClient());
            }
            finally
            {
                CardSyncMethod.LogoutGetAsync(cookies);
            }
        }

        [Fact]
        public async Task WrongTokenCannotLogIn()
        {
            await Assert.ThrowsAsync<LoginFailedException>(() => NewClient("taro@example.com", "", "wrong").ReconnectAsyncClient());
        }

        [Fact]
        public async Task OverTheCardLimitTheStatusIsStoredAndNothingIsDownloaded()
        {
            SyncClient client = NewClient("jiro@example.com", "", "jiro-token");

            await Assert.ThrowsAsync<UserLimitCountException>(() => Sync(client));

            Assert.Equal(2.0, Convert.ToDouble(Sql(client, "SELECT UseCount FROM SyncInformation")));
            Assert.Equal(1.0, Convert.ToDouble(Sql(client, "SELECT MaxCount FROM SyncInformation")));
            Assert.Equal(0L, Sql(client, "SELECT COUNT(*) FROM CardTable"));
        }
    }
}
