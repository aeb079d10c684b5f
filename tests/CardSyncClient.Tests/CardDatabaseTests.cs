using System;
using System.IO;
using Jp.Velrenia.Cloud.CardSyncClient;
using Mono.Data.Sqlite;
using Xunit;

namespace CardSyncClient.Tests
{
    /// <summary>
    /// The card database work of the sync, through MainDBConnectionMethod and SyncDBConnectionMethod on a
    /// database made from stubs/CardDatabase/schema.sql, and the Jet SQL rules they rest on.
    /// </summary>
    public class CardDatabaseTests
    {
        // A new database from the schema, opened the way the program joins it: SyncClient builds the
        // connection from the database path, and its caller opens it.
        internal static SyncClient OpenDatabase()
        {
            // In a folder of its own with Fore and Back, where the card program keeps the card images.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(folder, "Fore"));
            Directory.CreateDirectory(Path.Combine(folder, "Back"));
            string path = Path.Combine(folder, "cards.db");
            using (var sqlite = new SqliteConnection("Data Source=" + path))
            using (var command = sqlite.CreateCommand())
            {
                sqlite.Open();
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                command.ExecuteNonQuery();
            }
            var client = new SyncClient(path, "");
            client.con.Open();
            return client;
        }

        [Fact]
        public void CardWithAddressVisitAndExtensionRowsIsRegisteredReadBackAndUpdated()
        {
            var con = OpenDatabase().con;
            var card = new CardAll
            {
                Card = new Card
                {
                    fname = "Taro", lname = "O'Neil", cname = "Acme", language = 1, group = "Clients",
                    create_datetime = "2024/05/01 10:00:00", address1 = new Address { place = "Head office", tel1 = "03-1111-2222" },
                },
                CardExt = new CardExt
                {
                    visitplace = "Expo", visitmemo = "met at the booth", createdatetime = "2024/05/01 10:00:00",
                    modifydatetime = "2024/05/02 11:12:13", mark2 = true, extmark1 = true, extmark10 = true,
                },
            };

            int recNo = MainDBConnectionMethod.RegisterCardAll(con, card);
            CardAll read = MainDBConnectionMethod.GetCardAll(con, recNo);

            Assert.Equal("O'Neil", read.Card.lname);
            Assert.Equal("Clients", read.Card.group);
            Assert.Equal("03-1111-2222", read.Card.address1.tel1);
            Assert.Null(read.Card.address2);
            Assert.Equal("met at the booth", read.CardExt.visitmemo);
            // Written as a #date# literal, read back through Format(.., 'yyyy/mm/dd hh:nn:ss').
            Assert.Equal("2024/05/02 11:12:13", read.CardExt.modifydatetime);
            Assert.True(read.CardExt.mark2 && read.CardExt.extmark1 && read.CardExt.extmark10 && !read.CardExt.extmark9);

            card.Card.cname = "Acme West";
            card.Card.address2 = new Address { place = "Branch" };
            card.CardExt.extmark1 = false;
            MainDBConnectionMethod.UpdateCardAll(con, card, recNo);
            read = MainDBConnectionMethod.GetCardAll(con, recNo);

            Assert.Equal("Acme West", read.Card.cname);
            Assert.Equal("Head office", read.Card.address1.place);
            Assert.Equal("Branch", read.Card.address2.place);
            Assert.False(read.CardExt.extmark1);
        }

        [Fact]
        public void SyncRowIsWrittenAndFoundBySyncId()
        {
            var con = OpenDatabase().con;
            var row = new SyncTable_Card
            {
                SyncID = "101", RecNo = 1, RevisionID = "5", ModifiedFlag = true,
                LastSyncDatetime = new DateTime(2024, 5, 3, 1, 2, 3), LastModified = new DateTime(2024, 5, 4, 4, 5, 6),
            };
            SyncDBConnectionMethod.RegisterSyncTable_Card(con, row);
            SyncDBConnectionMethod.RegisterSyncTable_Card(con, new SyncTable_Card { SyncID = "102", RecNo = 2, LastSyncDatetime = DateTime.Now, LastModified = DateTime.Now });

            SyncTable_Card found = SyncDBConnectionMethod.SearchSyncTable_Card(con, "101");

            Assert.Equal(1, found.RecNo);
            Assert.Equal("5", found.RevisionID);
            Assert.Equal(row.LastSyncDatetime, found.LastSyncDatetime);
            Assert.Equal(row.LastModified, found.LastModified);
            Assert.True(found.ModifiedFlag);
            Assert.True(SyncDBConnectionMethod.HasSameCardSyncID(con, "102"));
            Assert.False(SyncDBConnectionMethod.HasSameCardSyncID(con, "103"));
            // A HAVING without GROUP BY filters the rows, as in Jet: only the modified card is counted.
            Assert.Equal(1, SyncDBConnectionMethod.GetUploadNum(con));
        }

        [Fact]
        public void CardDetailIsRegisteredAndReadBackWithItsKeyword()
        {
            var con = OpenDatabase().con;
            SyncDBConnectionMethod.RegisterSyncTable_Card(con, new SyncTable_Card { SyncID = "101", RecNo = 7, LastSyncDatetime = DateTime.Now, LastModified = DateTime.Now });
            var detail = new CardRecord
            {
                record_datetime1 = "2024/05/05 09:08:07", record_datetime2 = "2024/05/06", record_subject = "Lunch",
                record_memo = "first", record_keyword = "vip", record_keywordcolor = 3,
            };

            MainDBConnectionMethod.RegisterCardRecord(con, detail, 7);
            detail.record_memo = "second";
            // The new ID comes from @@IDENTITY; the keyword row of the first detail is found again and reused.
            int id = MainDBConnectionMethod.RegisterCardRecord(con, detail, 7);
            CardRecord read = MainDBConnectionMethod.GetCardRecord(con, 7, id);

            Assert.Equal("second", read.record_memo);
            Assert.Equal("2024/05/05 09:08:07", read.record_datetime1);
            Assert.Equal(new DateTime(2024, 5, 6).ToString(), read.record_datetime2);
            Assert.Equal("vip", read.record_keyword);
            Assert.Equal(3, read.record_keywordcolor);
            Assert.Equal("101", read.card_sync_id);
        }
    }
}
