/*
 * Gathers the reads and writes the sync client makes against its local sync database into static
 * methods. Each method takes an already open OleDbConnection and builds one or a few commands on
 * it. SyncTable_Card and SyncTable_Record hold per-card sync state keyed by SyncID.
 * LastSyncInformation keeps text revisions in rows Id 1 (cards) and Id 2 (card records) and a
 * timestamp in row Id 3, and SyncInformation holds the user, token and contract figures. None of
 * the methods opens, closes or owns the connection, and none starts a transaction, so a caller
 * that needs several steps to succeed together must arrange that itself. OleDb binds each ?
 * placeholder by position, so the order of the Parameters.AddWithValue calls decides which value
 * lands where; their names do not.
 */
using System;
using System.Text;
using System.Data.OleDb;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// 同期DBの操作クラス
    /// </summary>
    public class SyncDBConnectionMethod
    {
        /// <summary>
        /// 補正件数の取得  2016/3/11追加
        /// </summary>
        public static int GetCorrectStatusCount(OleDbConnection oc)
        {
            // Counts the SyncTable_Card rows that meet the HAVING conditions: CorrectStatus still
            // 0, RecNo above 0 and CorrectRequest set.
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(SyncTable_Card.SyncID) AS Num " +
                "FROM              SyncTable_Card " +
                "HAVING         (CorrectStatus = 0) AND (RecNo > 0) AND (CorrectRequest = True)", oc);

            // The single scalar is cast straight to int with no null check.
            return (int)com.ExecuteScalar();
        }

        //初期化追加　補正件数表示対応  2016/3/ 14
        /// <summary>
        /// CorrectRequestフラグの初期化
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static void InitCorrectRequest(OleDbConnection oc)
        {
            // Clears CorrectRequest only on rows that are locally modified and whose CorrectStatus
            // is still 0. Other rows keep their flag. This changes what GetCorrectStatusCount
            // returns afterwards.
            OleDbCommand com = new OleDbCommand(
            "UPDATE          SyncTable_Card " +
            "SET             CorrectRequest = FALSE " +
            "WHERE\t" +
            "\t\t (ModifiedFlag = TRUE) AND (CorrectStatus = 0)", oc);

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 既に同じ同期IDが存在しているかどうか
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期検索ID</param>
        /// <returns>
        /// true:存在していた
        /// false:存在していない
        /// </returns>
        public static bool HasSameCardSyncID(OleDbConnection oc, string sync_id)
        {
            // Counts the card rows carrying this SyncID.
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(SyncID) AS Num " +
                "FROM              SyncTable_Card " +
                "HAVING         (SyncID = ?)", oc);
            // A null sync_id is bound as an empty string instead of DBNull, the same substitution
            // every SyncID parameter in this class uses.
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            int result = (int)com.ExecuteScalar();

            // Any count above 0 gives true, so one match and several duplicates answer alike.
            if (result > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 既に同じ同期IDのレコードが存在しているかどうか
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期検索ID</param>
        /// <returns>
        /// true:存在していた
        /// false:存在していない
        /// </returns>
        public static bool HasSameCardRecordSyncID(OleDbConnection oc, string sync_id)
        {
            // This is the same check as HasSameCardSyncID but against SyncTable_Record, so a card
            // can be found in one table and not the other.
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(SyncID) AS Num " +
                "FROM              SyncTable_Record " +
                "HAVING         (SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            int result = (int)com.ExecuteScalar();

            if (result > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 同期カードテーブルの同期IDを変更する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="old_sync_id">旧同期ID</param>
        /// <param name="new_sync_id">新同期ID</param>
        public static void UpdateSyncCardTableSyncID(OleDbConnection oc, string old_sync_id,string new_sync_id)
        {
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             SyncTable_Card.SyncID = ? " +
                "WHERE             (SyncTable_Card.SyncID = ?)", oc);
            // Placeholders are filled by position: new_sync_id must be added first to fill the SET
            // ?, and old_sync_id second to fill the WHERE ?. Swapping these two calls would rename
            // the wrong rows.
            com.Parameters.AddWithValue("@new_sync_id", new_sync_id ?? "");
            com.Parameters.AddWithValue("@old_sync_id", old_sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルのRecNoを更新する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        /// <param name="RecNo">レコード番号</param>
        public static void UpdateSyncCardTableRecNo(OleDbConnection oc, string sync_id, int RecNo)
        {
            // RecNo is an int and goes into the SQL text directly; only the SyncID is a parameter.
            // Every row sharing that SyncID gets the same RecNo.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             RecNo = " + RecNo + " " +
                "WHERE             (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 最終更新日時の取得
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <returns>最終更新日時</returns>
        public static string GetLastModifyDatetime(OleDbConnection oc)
        {
            // Row Id 3 of LastSyncInformation holds the last modify time. It is created first if
            // it is absent, so on first use this read also writes to the database.
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(Id) AS Num " +
                "FROM              LastSyncInformation " +
                "HAVING         (Id = 3)", oc);

            if ((int)com.ExecuteScalar() == 0)
            {
                // The inserted row sets only Id, so LastModifyDateTime starts NULL and that first
                // call returns null.
                OleDbCommand com2 = new OleDbCommand(
                    "INSERT INTO  LastSyncInformation (Id) " +
                    "VALUES          (3)", oc);
                com2.ExecuteNonQuery();
            }

            string result = null;

            OleDbCommand get_com = new OleDbCommand(
                "SELECT            LastModifyDateTime FROM              LastSyncInformation WHERE             (Id = 3)", oc);
            OleDbDataReader dataReader = get_com.ExecuteReader();

            // A non-NULL value is formatted as yyyy/MM/dd HH:mm:ss with a 24-hour clock; for
            // example a stored 9:05:03 pm comes back ending in 21:05:03. NULL yields null.
            Func<int, string> func = (x) =>
            {
                if (dataReader.IsDBNull(x) == false)
                {
                    return dataReader.GetDateTime(x).ToString("yyyy/MM/dd HH:mm:ss");
                }

                return null;
            };

            // If more than one row had Id 3, each pass overwrites result and the last row read
            // wins.
            while (dataReader.Read())
            {
                result = func(0);
            }

            // Closing the reader frees the connection for the next command the caller runs on oc.
            dataReader.Close();

            return result;
        }

        /// <summary>
        /// 最終更新日時の更新
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static void UpdateLastModifyDatetime(OleDbConnection oc)
        {
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(Id) AS Num " +
                "FROM              LastSyncInformation " +
                "HAVING         (Id = 3)", oc);

            // This ensures row Id 3 exists the same way GetLastModifyDatetime does, so the UPDATE
            // below always has a row to change.
            if ((int)com.ExecuteScalar() == 0)
            {
                OleDbCommand com2 = new OleDbCommand(
                    "INSERT INTO  LastSyncInformation (Id) " +
                    "VALUES          (3)", oc);
                com2.ExecuteNonQuery();
            }

            // Stores the current local time plus one second as a #-delimited date literal; for
            // example a call at 14:30:59 writes 14:31:00. The stored value therefore compares
            // later than a DateTime.Now stamp the other methods take within the same second.
            OleDbCommand update_com = new OleDbCommand(
                "UPDATE          LastSyncInformation " +
                "SET             LastModifyDateTime = " + "#" + DateTime.Now.AddSeconds(1).ToString("yyyy/MM/dd HH:mm:ss") + "#"+
                " WHERE           (Id = 3)", oc);

            update_com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期情報の取得
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <returns>同期情報</returns>
        public static SyncInformation GetSyncInformation(OleDbConnection oc)
        {
            // Starting from an empty SyncInformation means its fields keep their defaults when the
            // table has no rows.
            SyncInformation result = new SyncInformation();

            // There is no WHERE clause, so every row is read and the last one supplies User,
            // GroupName and SyncToken.
            OleDbCommand com = new OleDbCommand(
                "SELECT            [User], GroupName, SyncToken FROM              SyncInformation", oc);
            OleDbDataReader dataReader = com.ExecuteReader();

            // A NULL column maps to null instead of reaching GetString.
            Func<int, string> getString = (x) =>
            {
                if (dataReader.IsDBNull(x) == false)
                {
                    return dataReader.GetString(x);
                }

                return null;
            };

            while (dataReader.Read())
            {
                result.User = getString(0);
                result.GroupName = getString(1);
                result.SyncToken = getString(2);
            }

            dataReader.Close();

            // The last card (Id 1) and card-detail (Id 2) revisions; a NULL or missing one gives null.
            Func<int, double?> getRevision = (id) =>
            {
                OleDbCommand revision_com = new OleDbCommand(
                    "SELECT            LastRevision FROM              LastSyncInformation WHERE             (Id = ?)", oc);
                revision_com.Parameters.AddWithValue("@Id", id);
                double revision;
                // ExecuteScalar gives null for a missing row and DBNull for a NULL value, and
                // Convert.ToString turns both into text that double.TryParse rejects. A stored
                // text such as 1024 becomes 1024.0.
                return double.TryParse(Convert.ToString(revision_com.ExecuteScalar()), out revision) ? revision : (double?)null;
            };
            // Id 1 is the card revision written by UpdateCardLastRevision, and Id 2 is the record
            // revision written by UpdateCardRecordLastRevision.
            result.CardRevision = getRevision(1);
            result.CardRecordRevision = getRevision(2);

            return result;
        }

        /// <summary>
        /// アップロード数の取得
        /// </summary>
        public static int GetUploadNum(OleDbConnection oc)
        {
            // Counts card rows still flagged as locally modified. FalseModifiedFlagCard lowers
            // this count one card at a time, and TestUpdateModified raises it to the whole table.
            OleDbCommand com = new OleDbCommand(
                "SELECT            COUNT(SyncID) AS UploadNum " +
                "FROM              SyncTable_Card " +
                "HAVING         (ModifiedFlag = True)", oc);

            return (int)com.ExecuteScalar();
        }

        /// <summary>
        /// サービス開始時の契約状況の登録
        /// </summary>
        public static void RegistSyncInformation(OleDbConnection oc,UserStatus userStatus)
        {
            // Each UserStatus field is concatenated into the SQL as its string form, and only
            // SyncInformation row Id 1 is updated. If that row does not exist, nothing is written
            // and no error is raised.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncInformation " +
                    "SET                  MaxCount = " + userStatus.max_count + ", " +
                                        "Share = " + userStatus.share_service + ", " +
                                        "AddMobile = " + userStatus.addmobile_service + ", " +
                                        "Correct = " + userStatus.correct_service + ", " +
                                        "UseCount = " + userStatus.use_count + ", " +
                                        "UseShare = " + userStatus.use_share + ", " +
                                        "UseCorrect = " + userStatus.use_correct_service + " " +
                                        "WHERE             (SyncInformation.Id = 1)", oc);

            com.ExecuteNonQuery();

            // This runs after the first UPDATE, so it overrides Correct: when correct_target is 0
            // the stored Correct becomes 0 whatever correct_service held. The two statements are
            // separate, so a failure here leaves the first update in place.
            if (userStatus.correct_target == 0)
            {
                OleDbCommand com2 = new OleDbCommand(
                    "UPDATE          SyncInformation " +
                    "SET                  Correct = 0 " +
                    "WHERE             (SyncInformation.Id = 1)", oc);

                com2.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 保存済みの契約状況の取得（RegistSyncInformationで登録した値）
        /// </summary>
        public static UserStatus GetCloudUserInfo(OleDbConnection oc)
        {
            // Fields not filled below keep their UserStatus defaults. This includes
            // correct_target, which RegistSyncInformation reads but never stores, and every field
            // when row Id 1 is missing.
            UserStatus result = new UserStatus();

            // Filled into a table so that Convert.ToDouble takes any numeric column type.
            System.Data.DataTable table = new System.Data.DataTable();
            new OleDbDataAdapter(
                "SELECT            MaxCount, Share, AddMobile, Correct, UseCount, UseShare, UseCorrect " +
                "FROM              SyncInformation " +
                "WHERE             (Id = 1)", oc).Fill(table);

            // A NULL column (nothing registered yet) stays 0.
            Func<System.Data.DataRow, string, double> getDouble = (row, x) => row.IsNull(x) ? 0 : Convert.ToDouble(row[x]);

            // If several rows matched Id 1, the last one overwrites the values taken from earlier
            // rows.
            foreach (System.Data.DataRow row in table.Rows)
            {
                result.max_count = getDouble(row, "MaxCount");
                result.share_service = getDouble(row, "Share");
                result.addmobile_service = getDouble(row, "AddMobile");
                result.correct_service = getDouble(row, "Correct");
                result.use_count = getDouble(row, "UseCount");
                result.use_share = getDouble(row, "UseShare");
                result.use_correct_service = getDouble(row, "UseCorrect");
            }

            return result;
        }

        //2016/02/28追加
        /// <summary>
        /// 名刺データの更新日時をすべて更新
        /// 変更を判定する時に元に戻すために使用する
        /// </summary>
        public static void TestUpdateModified(OleDbConnection oc)
        {
            // There is no WHERE clause, so every SyncTable_Card row is marked modified and stamped
            // with the current time. GetUploadNum afterwards counts the whole table.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                    "SET             ModifiedFlag = true, " +
                    "                LastModified = " + "#" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "#",oc);

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// データベース内の名刺同期IDを取得する
        /// </summary>
        public static string GetCardSyncId(OleDbConnection oc,int RecNo)
        {
            // RecNo is an int concatenated into the WHERE clause. If several rows share it,
            // ExecuteScalar takes the first row returned.
            OleDbCommand com = new OleDbCommand(
                "SELECT            SyncID " +
                "FROM              SyncTable_Card " +
                "WHERE             (RecNo = " +RecNo+ ")", oc);

            try
            {
                // When no row has this RecNo, ExecuteScalar returns null and ToString throws
                // NullReferenceException, which the catch turns into a null result. A NULL SyncID
                // does not take this path, because it arrives as DBNull rather than null.
                return com.ExecuteScalar().ToString();
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        /// <summary>
        /// 画像データベースから指定の同期カードIDを使って、同期カードテーブルの情報を取得する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        /// <returns>取得した結果（SyncTable_Card構造体）</returns>
        public static SyncTable_Card SearchSyncTable_Card(OleDbConnection oc, string sync_id)
        {
            // result stays null when no row has this SyncID; that null is how the method reports
            // the card is not registered.
            SyncTable_Card result = null;

            // SELECT * makes every ordinal read below depend on the table's column order, from 0
            // for SyncID to 12 for SyncModifiedFlag. Adding or reordering columns would shift
            // them.
            OleDbCommand com = new OleDbCommand(
                "SELECT            SyncTable_Card.* " +
                "FROM              SyncTable_Card " +
                "WHERE             (SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");
            OleDbDataReader dataReader = com.ExecuteReader();

            Func<int,DateTime?> getDateTime = (x)=>
            {
                if (dataReader.IsDBNull(x))
                {
                    return null;
                }

                return dataReader.GetDateTime(x);
            };

            // With this lambda a caller never receives a null RevisionID from this method.
            Func<int, string> getRevisionID = (x) =>
            {
                if (dataReader.IsDBNull(x) == false)
                {
                    return dataReader.GetString(x);
                }

                //"0"としておく
                return "0";
            };

            // If several rows share the SyncID, each pass replaces result and the last row read is
            // returned.
            while (dataReader.Read())
            {
                result = new SyncTable_Card();

                result.SyncID = dataReader.GetString(0);

                //追加　2016/3/2
                if (dataReader.IsDBNull(1))
                {
                    // A NULL RecNo is read as 0, the same value GetCardRecNo returns when nothing
                    // is found.
                    result.RecNo = 0;
                }
                else
                {
                    result.RecNo = dataReader.GetInt32(1);
                }
                
                result.RevisionID = getRevisionID(2);
                // LastSyncDatetime is the only date allowed to be NULL here; it stays a nullable
                // DateTime.
                result.LastSyncDatetime = getDateTime(3);
                // From here on, columns are read with no NULL check, so LastModified and the flag
                // and status columns must hold values or the reader throws.
                result.LastModified = dataReader.GetDateTime(4);
                result.ModifiedFlag = dataReader.GetBoolean(5);
                result.DeleteFlag = dataReader.GetBoolean(6);
                result.ShareFlag = dataReader.GetBoolean(7);
                result.CorrectRequest = dataReader.GetBoolean(8);
                result.CorrectStatus = dataReader.GetInt32(9);
                result.ConflictFlag = dataReader.GetBoolean(10);
                result.ServerDeleteFlag = dataReader.GetBoolean(11);
                result.SyncModifiedFlag = dataReader.GetBoolean(12);
            }

            // The reader is closed before returning so the connection can run the caller's next
            // command.
            dataReader.Close();

            return result;
        }

        /// <summary>
        /// 同期カードテーブルへ、同期カードテーブルの引数の内容で登録する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="syncTable_Card">登録する同期カードテーブルの内容</param>
        public static void RegisterSyncTable_Card(OleDbConnection oc, SyncTable_Card syncTable_Card)
        {
            // LastSyncDatetime must be set: calling .Value on a null DateTime? throws
            // InvalidOperationException before any SQL runs.
            DateTime ext_DeleteDate = syncTable_Card.LastSyncDatetime.Value;
            DateTime ext_ModifyDate = syncTable_Card.LastModified;

            // Dates are written as # literals, and the bools and ints as their ToString text, such
            // as True and 0. Only SyncID and RevisionID are bound as parameters.
            OleDbCommand com = new OleDbCommand(
                "INSERT INTO  SyncTable_Card (SyncID, " +
                "RecNo, RevisionID, LastSyncDatetime, LastModified, ModifiedFlag, DeleteFlag, ShareFlag, " +
                "CorrectRequest, CorrectStatus, ConflictFlag, ServerDeleteFlag, SyncModifiedFlag)" +
                "VALUES          (?, "+syncTable_Card.RecNo+", ?"+
                ", #"+ext_DeleteDate.ToString("yyyy/MM/dd HH:mm:ss") +"#, #"+ext_ModifyDate.ToString("yyyy/MM/dd HH:mm:ss")+"#,"+
                syncTable_Card.ModifiedFlag+","+syncTable_Card.DeleteFlag+"," + syncTable_Card.ShareFlag + "," + 
                syncTable_Card.CorrectRequest + "," + syncTable_Card.CorrectStatus + "," + syncTable_Card.ConflictFlag + ","
                + syncTable_Card.ServerDeleteFlag + "," + syncTable_Card.SyncModifiedFlag + ")",oc);
            // The add order must match the placeholders: the first ? is SyncID and the second is
            // RevisionID.
            com.Parameters.AddWithValue("@SyncID", syncTable_Card.SyncID ?? "");
            com.Parameters.AddWithValue("@RevisionID", syncTable_Card.RevisionID ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの、ConflictFlag・ServerDeleteFlag・SyncModifiedFlagを全てfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static void InitSyncTable_Card(OleDbConnection oc)
        {
            // There is no WHERE clause, so all three flags are cleared on every card row at once.
            // TrueConflictFlagCard, TrueServerDeleteFlagCard and TrueSyncModifiedFlagCard set them
            // back one SyncID at a time.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET                  ConflictFlag = false, ServerDeleteFlag = false, SyncModifiedFlag = false", oc);

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 名刺リビジョンの取得
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static string GetCardLastRevision(OleDbConnection oc)
        {
            string result = null;

            // LastRevision is read with GetString, which matches the quoted text that
            // UpdateCardLastRevision writes.
            OleDbCommand com = new OleDbCommand(
                "SELECT            LastRevision " +
                "FROM              LastSyncInformation " +
                "WHERE             (Id = 1)", oc); 

            OleDbDataReader dataReader = com.ExecuteReader();

            // The method returns null when row Id 1 is missing. A NULL value is not checked before
            // GetString.
            while (dataReader.Read())
            {
                result = dataReader.GetString(0);
            }

            dataReader.Close();

            return result;
        }

        /// <summary>
        /// 名刺リビジョンの更新
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="revision">更新するリビジョン</param>
        public static void UpdateCardLastRevision(OleDbConnection oc, long revision)
        {
            // The long revision is written as a quoted string; for example 42 is stored as '42'.
            // In the same statement, LastModifyDateTime of row Id 1 is stamped with the current
            // time.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          LastSyncInformation " +
                "SET             LastRevision = '" + revision + "', "+
                "LastModifyDateTime = #"+DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")+"# "+
                "WHERE           (Id = 1)", oc);
            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 名刺リビジョンの更新(個別)
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        /// <param name="revision">更新するリビジョン</param>
        public static void UpdateCardRevisionID(OleDbConnection oc, string sync_id, long revision)
        {
            // Stores the revision in the same quoted-text form, on the card rows matching sync_id
            // only.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             RevisionID = '" + revision + "' "+
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期日時の更新（個別）
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        public static void UpdateCardLastSyncDatetime(OleDbConnection oc, string sync_id)
        {
            // Stamps the current local time; unlike UpdateLastModifyDatetime, no second is added.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET              LastSyncDatetime = #" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "# "+
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの更新フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseModifiedFlagCard(OleDbConnection oc, string sync_id)
        {
            // Clearing ModifiedFlag takes the card out of GetUploadNum's count and out of the rows
            // InitCorrectRequest touches.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             ModifiedFlag = false "+
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの競合フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseConflictFlagCard(OleDbConnection oc, string sync_id)
        {
            // The flag setters from here on share one pattern: a fixed literal in SET and the
            // SyncID bound to the single ?. An id that matches nothing changes no rows and raises
            // nothing, since the affected count is ignored.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             ConflictFlag = false " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの競合フラグをtrueにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void TrueConflictFlagCard(OleDbConnection oc, string sync_id)
        {
            // This is the per-card counterpart of the table-wide reset in InitSyncTable_Card.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             ConflictFlag = true " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの削除フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseDeleteFlagCard(OleDbConnection oc, string sync_id)
        {
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             DeleteFlag = false " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルのサーバー削除フラグをtrueにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void TrueServerDeleteFlagCard(OleDbConnection oc, string sync_id)
        {
            // ServerDeleteFlag is raised here per card and cleared for all rows by
            // InitSyncTable_Card or for one row by FalseServerDeleteFlagCard.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             ServerDeleteFlag = true " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルのサーバー削除フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseServerDeleteFlagCard(OleDbConnection oc, string sync_id)
        {
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             ServerDeleteFlag = false " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルのサーバー更新フラグをtrueにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void TrueSyncModifiedFlagCard(OleDbConnection oc, string sync_id)
        {
            // Only the card table is changed; the record row's flag has its own setter,
            // TrueSyncModifiedFlagCardRecord.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             SyncModifiedFlag = true " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルから指定の同期IDのレコードを削除する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">削除する同期ID</param>
        public static void DeleteSyncTableCard(OleDbConnection oc, string sync_id)
        {
            // Removes only the SyncTable_Card row. A SyncTable_Record row with the same SyncID is
            // left for DeleteSyncTableCardRecord.
            OleDbCommand com = new OleDbCommand(
                "DELETE FROM SyncTable_Card " +
                "WHERE           (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの同期IDが一致する名刺の同期日時を通信結果の同期日時へ更新
        /// </summary>
        public static void UpdateSyncTableCard(OleDbConnection oc,SyncDataCard syncData)
        {
            // modify_datetime is parsed with DateTime.Parse and rewritten as a # literal, so text
            // it cannot parse throws before the UPDATE runs. The flag and status values are
            // inserted as their string form.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             RevisionID = ?, LastModified =  #" + DateTime.Parse(syncData.modify_datetime).ToString("yyyy/MM/dd HH:mm:ss")+
                "#, ShareFlag =  " + syncData.share_flag +
                ", CorrectRequest = " + syncData.correct_request +
                ", CorrectStatus = " + syncData.correct_status +
                ", DeleteFlag = " + syncData.delete_flag +
                " " +
                "WHERE          (SyncTable_Card.SyncID = ?)", oc);
            // Casting to object lets Convert.ToString take whatever type revision and sync_id
            // have, and a null becomes an empty string. revision fills the SET ? and sync_id the
            // WHERE ?, in that order.
            com.Parameters.AddWithValue("@revision", Convert.ToString((object)syncData.revision));
            com.Parameters.AddWithValue("@sync_id", Convert.ToString((object)syncData.sync_id));

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの補正状態を更新する
        /// </summary>
        public static void UpdateCardCorrectStatus(OleDbConnection oc,string sync_id,int correct_status)
        {
            // correct_status is an int concatenated into SET; only the SyncID is bound.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Card " +
                "SET             CorrectStatus = "+correct_status+
                " WHERE          (SyncTable_Card.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 画像データベースから指定の同期カードIDを使って、同期名刺テーブルの情報を取得する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        public static SyncTable_Record SearchSyncTable_Record(OleDbConnection oc, string sync_id)
        {
            SyncTable_Record result = null;

            // SELECT * again ties the ordinals below to the column order of SyncTable_Record.
            OleDbCommand com = new OleDbCommand(
                "SELECT            SyncTable_Record.* " +
                "FROM              SyncTable_Record " +
                "WHERE             (SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");
            OleDbDataReader dataReader = com.ExecuteReader();

            Func<int, DateTime?> getDateTime = (x) =>
            {
                if (dataReader.IsDBNull(x))
                {
                    return null;
                }

                return dataReader.GetDateTime(x);
            };

            Func<int, string> getRevisionID = (x) =>
            {
                if (dataReader.IsDBNull(x) == false)
                {
                    return dataReader.GetString(x);
                }

                //"0"としておく
                return "0";
            };

            // If several rows share the SyncID, the last row read is returned; with no match the
            // result stays null.
            while (dataReader.Read())
            {
                result = new SyncTable_Record();

                result.SyncID = dataReader.GetString(0);
                // Unlike SearchSyncTable_Card, ID and RecNo are read without a NULL check, so a
                // NULL in either throws instead of becoming 0.
                result.ID = dataReader.GetInt32(1);     //追加
                result.RecNo = dataReader.GetInt32(2);
                result.RevisionID = getRevisionID(3);
                result.LastSyncDatetime = getDateTime(4);
                result.LastModified = dataReader.GetDateTime(5);
                result.ModifiedFlag = dataReader.GetBoolean(6);
                result.DeleteFlag = dataReader.GetBoolean(7);
                result.ConflictFlag = dataReader.GetBoolean(8);
                result.ServerDeleteFlag = dataReader.GetBoolean(9);
            }

            dataReader.Close();

            return result;
        }

        /// <summary>
        /// 同期名刺テーブルへ、同期名刺テーブルの引数の内容で登録する
        /// </summary>
        public static void RegisterSyncTable_Record(OleDbConnection oc, SyncTable_Record syncTable_Record, int ID)
        {
            // As with cards, a null LastSyncDatetime throws here before any SQL is built.
            DateTime ext_DeleteDate = syncTable_Record.LastSyncDatetime.Value;
            DateTime ext_ModifyDate = syncTable_Record.LastModified;

            // The ID argument, not syncTable_Record.ID, is what gets stored. ID and RecNo are
            // concatenated as numbers, and only SyncID and RevisionID are bound, in that order.
            OleDbCommand com = new OleDbCommand(
                "INSERT INTO  SyncTable_Record (SyncID, ID, " +
                "RecNo, RevisionID, LastSyncDatetime, LastModified, ModifiedFlag, DeleteFlag, " +
                "ConflictFlag, ServerDeleteFlag, SyncModifiedFlag)" +
                "VALUES          (?, " + ID  +
                "," + syncTable_Record.RecNo + ", ?" +
                ", #" + ext_DeleteDate.ToString("yyyy/MM/dd HH:mm:ss") + "#, #" + ext_ModifyDate.ToString("yyyy/MM/dd HH:mm:ss") + "#," +
                syncTable_Record.ModifiedFlag + "," + syncTable_Record.DeleteFlag + "," + syncTable_Record.ConflictFlag + "," +
                syncTable_Record.ServerDeleteFlag + "," + syncTable_Record.SyncModifiedFlag + ")", oc);
            com.Parameters.AddWithValue("@SyncID", syncTable_Record.SyncID ?? "");
            com.Parameters.AddWithValue("@RevisionID", syncTable_Record.RevisionID ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードテーブルの同期カードIDが一致するものの名刺IDを更新する
        /// </summary>
        public static void UpdateSyncTable_RecordID(OleDbConnection oc, string sync_id,int ID)
        {
            // Every record row carrying sync_id receives the new ID.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             ID = " + ID +
                " WHERE          (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードレコードテーブルのConflictFlagとSyncModifiedFlagをすべてfalseにする
        /// </summary>
        public static void InitSyncTable_Record(OleDbConnection oc)
        {
            // There is no WHERE clause, so every record row is reset. ServerDeleteFlag is left as
            // it is, unlike in InitSyncTable_Card.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET                  ConflictFlag = false, SyncModifiedFlag = false", oc);

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 名刺のRecNoの取得
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static int GetCardRecNo(OleDbConnection oc,string sync_id)
        {
            OleDbCommand com = new OleDbCommand(
                "SELECT            SyncTable_Card.RecNo " +
                "FROM              SyncTable_Card " +
                "WHERE             (SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            // Catching every exception folds several cases into 0: a missing row (ExecuteScalar
            // returns null and the unboxing cast throws), a NULL RecNo (DBNull cannot be cast to
            // int), and any database error. A stored RecNo of 0 looks the same as these.
            try
            {
                return (int)com.ExecuteScalar();
            }           
            catch(Exception)
            {
                return 0;
            }    
        }

        /// <summary>
        /// リビジョン取得（名刺テーブル）
        /// </summary>
        public static string GetCardRecordLastRevision(OleDbConnection oc)
        {
            OleDbCommand com = new OleDbCommand(
                "SELECT            LastRevision " +
                "FROM              LastSyncInformation " +
                "WHERE             (Id = 2)", oc);

            // ToString is called on the scalar directly, so a missing row Id 2 throws
            // NullReferenceException to the caller, whereas GetCardLastRevision returns null in
            // that case.
            return com.ExecuteScalar().ToString();
        }

        /// <summary>
        /// 名刺リビジョンの更新
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        public static void UpdateCardRecordLastRevision(OleDbConnection oc, long revision)
        {
            // Writes row Id 2, the record-table counterpart of UpdateCardLastRevision: the
            // revision is stored as quoted text, for example 42 as '42', and the time is stamped
            // with now.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          LastSyncInformation " +
                "SET             LastRevision = '" + revision + "', " +
                "LastModifyDateTime = " + "#" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")+"# "+
                "WHERE           (Id = 2)", oc);
            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 名刺リビジョンの更新(個別)
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        /// <param name="revision">更新するリビジョン</param>
        public static void UpdateCardRecordRevisionID(OleDbConnection oc, string sync_id, long revision)
        {
            // Stores the revision as quoted text on the record rows matching sync_id.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             RevisionID = '" + revision + "' " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期日時の更新（個別）
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">同期カードID</param>
        public static void UpdateCardRecordLastSyncDatetime(OleDbConnection oc, string sync_id)
        {
            // Stamps now on the record row; the matching card row is stamped separately by
            // UpdateCardLastSyncDatetime.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET              LastSyncDatetime = " + "#" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "# " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期名刺レコードテーブルの競合フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseConflictFlagCardRecord(OleDbConnection oc, string sync_id)
        {
            // Record-table counterpart of FalseConflictFlagCard; it has no effect on
            // SyncTable_Card.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             ConflictFlag = false " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期名刺レコードテーブルの競合フラグをtrueにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void TrueConflictFlagCardRecord(OleDbConnection oc, string sync_id)
        {
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             ConflictFlag = true " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期名刺レコードテーブルのサーバー更新フラグをtrueにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void TrueSyncModifiedFlagCardRecord(OleDbConnection oc, string sync_id)
        {

            // Raised per record here and cleared for all rows at once by InitSyncTable_Record.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             SyncModifiedFlag = true " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期名刺レコードテーブルの更新フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseModifiedFlagCardRecord(OleDbConnection oc, string sync_id)
        {
            // Only SyncTable_Record is touched; the card row's ModifiedFlag is cleared by
            // FalseModifiedFlagCard.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             ModifiedFlag = false " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期名刺テーブルの削除フラグをfalseにする
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">更新するSyncID</param>
        public static void FalseDeleteFlagCardRecord(OleDbConnection oc, string sync_id)
        {
            // Record-table counterpart of FalseDeleteFlagCard, matched by SyncID.
            OleDbCommand com = new OleDbCommand(
                "UPDATE           SyncTable_Record " +
                "SET             DeleteFlag = false " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードレコードテーブルの同期IDが一致する名刺の同期日時を通信結果の同期日時へ更新
        /// </summary>
        public static void UpdateSyncTableCardRecord(OleDbConnection oc, SyncDataCardRecord syncData)
        {
            // Sets only RevisionID, LastModified and DeleteFlag, so RecNo, ID, LastSyncDatetime
            // and ModifiedFlag keep their values. Date parsing and parameter order work as in
            // UpdateSyncTableCard.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             RevisionID = ?, LastModified =  #" + DateTime.Parse(syncData.modify_datetime).ToString("yyyy/MM/dd HH:mm:ss") +
                "#, DeleteFlag = " + syncData.delete_flag +
                " " +
                "WHERE          (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@revision", Convert.ToString((object)syncData.revision));
            com.Parameters.AddWithValue("@sync_id", Convert.ToString((object)syncData.sync_id));

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードレコードテーブルの同期IDが一致する名刺の同期日時を通信結果の同期日時へ更新
        /// </summary>
        public static void UpdateSyncTableCardRecord(OleDbConnection oc, SyncDataCardRecord syncData, int RecNo, int ID)
        {
            // This overload also writes ID and RecNo, stamps LastSyncDatetime with now and clears
            // ModifiedFlag. One statement therefore leaves the record marked as synced and not
            // locally modified.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                "SET             RevisionID = ?, ID = "+ID+", RecNo = "+
                RecNo+", LastModified =  #" + DateTime.Parse(syncData.modify_datetime).ToString("yyyy/MM/dd HH:mm:ss") +
                "#, LastSyncDatetime =  #"+DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")+ "#, ModifiedFlag = False, "+
                "DeleteFlag = " + syncData.delete_flag +
                " " +
                "WHERE          (SyncTable_Record.SyncID = ?)", oc);
            // revision fills the first ? in SET and sync_id the WHERE ?, so these two calls must
            // stay in this order.
            com.Parameters.AddWithValue("@revision", Convert.ToString((object)syncData.revision));
            com.Parameters.AddWithValue("@sync_id", Convert.ToString((object)syncData.sync_id));

            com.ExecuteNonQuery();
        }


        /// <summary>
        /// 同期カードレコードテーブルのRecNo登録
        /// </summary>
        public static void UpdateSyncTableCardRecord(OleDbConnection oc,int RecNo)
        {
            // Matches by RecNo rather than SyncID, so every record row carrying that RecNo is
            // marked modified and stamped with now. If no row matches, nothing changes.
            OleDbCommand com = new OleDbCommand(
                "UPDATE          SyncTable_Record " +
                    "SET             LastModified =  #" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "#, "+   //更新日時に関しては、現在時刻のままでいい
                    "ModifiedFlag = True " +
                    "WHERE          (SyncTable_Record.RecNo = "+RecNo+")",oc);

            com.ExecuteNonQuery();
        }


        /// <summary>
        /// 同期カードレコードテーブルから指定の同期IDのレコードを削除する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="sync_id">削除する同期ID</param>
        public static void DeleteSyncTableCardRecord(OleDbConnection oc, string sync_id)
        {
            // Deletes by SyncID, leaving any SyncTable_Card row with the same id in place.
            OleDbCommand com = new OleDbCommand(
                "DELETE FROM SyncTable_Record " +
                "WHERE           (SyncTable_Record.SyncID = ?)", oc);
            com.Parameters.AddWithValue("@sync_id", sync_id ?? "");

            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 同期カードレコードテーブルからRecNoが一致するレコードを削除する
        /// </summary>
        /// <param name="oc">同期DBコネクション</param>
        /// <param name="RecNo">削除するレコード番号</param>
        public static void DeleteSyncTableCardRecord(OleDbConnection oc, int RecNo)
        {
            // Deleting by RecNo removes every record row that carries that number, which can be
            // more than one row.
            OleDbCommand com = new OleDbCommand(
                "DELETE FROM SyncTable_Record " +
                "WHERE           (SyncTable_Record.RecNo = " + RecNo + ")",oc);

            com.ExecuteNonQuery();
        }


    }
}
