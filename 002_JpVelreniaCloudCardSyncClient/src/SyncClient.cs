/*
 * Synchronises a local Jet/Access card database with a cloud service over HTTP. All database
 * helpers share the single OleDbConnection held in con. ReconnectAsyncClient logs in and returns
 * the session cookies, which AsyncClient then uses for the whole run. AsyncClient checks the
 * account's card quota and steps through the card and card-detail upload counts while updating the
 * progress bars and labels. It then pulls cloud cards and card details into the local tables
 * through AsyncClientWebCloud and AsyncClientRestore, and finally refreshes the stored user
 * status.
 */
using System;
using System.Data.OleDb;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using System.Windows.Forms;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public partial class SyncClient
    {
        /// <summary>
        /// Set from outside while a sync runs; the upload loops in AsyncClient read it after each
        /// step and stop. Only the constructor resets it, so once set, later loops in the same
        /// instance also stop at their first step.
        /// </summary>
        public bool _cancelRequested;
        /// <summary>
        /// Shared by every helper call in this class. ChangeMdbMode replaces it, so a mode change
        /// only affects calls made after it.
        /// </summary>
        public OleDbConnection con;
        public String DB_path;
        public String DB_pass;
        /// <summary>
        /// Image folder of the main database, derived from DB_path in the constructor; new cloud
        /// cards have their images registered under it.
        /// </summary>
        public String Image_path;

        /// <summary>
        /// Until AsyncClient loads the server status, this holds use_count 0 and max_count -1.
        /// </summary>
        public UserStatus UserStatus { get; set; }

        /// <summary>
        /// Only builds the connection string and the OleDbConnection object; nothing here opens the
        /// database.
        /// </summary>
        public SyncClient(string DB_path, string DB_pass)
        {
            _cancelRequested = false;
            UserStatus = new UserStatus() { use_count = 0, max_count = -1 };

            this.DB_path = DB_path;
            this.DB_pass = DB_pass;

            // メインDBのIMGフォルダのパスを取得
            Image_path = MainDBConnectionMethod.GetImagePath(DB_path);

            // DBのパス、パスワードを取得して接続情報を作成
            String conString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + DB_path + "; Persist Security Info=True; Jet OLEDB:Database Password=" + DB_pass;

            // OleDbConnectionで接続
            con = new OleDbConnection(conString);
        }

        /// <summary>
        /// Rebuilds con from a builder so the Jet "Mode" key can be set along with the same
        /// provider, path and password. The new connection replaces the old field value, so call
        /// this before starting a sync.
        /// </summary>
        public void ChangeMdbMode(int mdb_mode)
        {
            var strbuilder = new OleDbConnectionStringBuilder();
            strbuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
            strbuilder.PersistSecurityInfo = true;
            strbuilder.DataSource = DB_path;

            foreach (var key in strbuilder.Keys)
            {
                strbuilder.Add(key.ToString(), strbuilder[key.ToString()]);
            }

            strbuilder["Jet OLEDB:Database Password"] = DB_pass;

            strbuilder["Mode"] = mdb_mode;
            
            con = new OleDbConnection(strbuilder.ConnectionString);
        }

        /// <summary>
        /// These private wrappers pass the shared con to SyncDBConnectionMethod, so they always act
        /// on whichever connection ChangeMdbMode or the constructor last set.
        /// </summary>
        private SyncInformation GetSyncInformation()
        {
            return SyncDBConnectionMethod.GetSyncInformation(con);
        }

        private int GetCorrectStatusCount()
        {
            return SyncDBConnectionMethod.GetCorrectStatusCount(con);
        }

        private void InitCorrectRequest()
        {
            SyncDBConnectionMethod.InitCorrectRequest(con);
        }

        private void InitSyncTable_Card()
        {
            SyncDBConnectionMethod.InitSyncTable_Card(con);
        }

        private string GetCardLastRevision()
        {
            return SyncDBConnectionMethod.GetCardLastRevision(con);
        }

        private int GetUploadNum()
        {
            return SyncDBConnectionMethod.GetUploadNum(con);
        }

        private void InitSyncTable_Record()
        {
            SyncDBConnectionMethod.InitSyncTable_Record(con);
        }

        private string GetCardRecordLastRevision()
        {
            return SyncDBConnectionMethod.GetCardRecordLastRevision(con);
        }

        /// <summary>
        /// Picks a login form from the stored sync information and returns the server's session
        /// cookies. A 409 Conflict becomes LoginConflictException, and any other status besides 200
        /// becomes LoginFailedException. The empty CookieContainer is returned only if every branch
        /// is skipped, which cannot happen, because the three branches cover all cases.
        /// </summary>
        public async Task<CookieContainer> ReconnectAsyncClient()
        {
            CookieContainer cookies = new CookieContainer();

            // The database read runs on a worker thread, so the UI thread is not blocked while the
            // sync table is queried.
            var syncInformation = await Task.Factory.StartNew(() => GetSyncInformation());

            // With no group name, the user and token log in without a group.
            if (syncInformation.GroupName == null || syncInformation.GroupName == "")
            {
                // HTTPクライアントのセッション開始
                Response responseLogin = await CardSyncMethod.LoginPostAsync(syncInformation.User, syncInformation.SyncToken);

                if (responseLogin.StatusCode == HttpStatusCode.Conflict)
                {
                    throw new LoginConflictException($"他の同期クライアントが同期中です。時間をおいてから再度実行してください。");
                }
                else if (responseLogin.StatusCode != HttpStatusCode.OK)
                {
                    throw new LoginFailedException($"ログインできません。ユーザーアカウントの設定を見直して再度実行してください。");
                }

                cookies = responseLogin.Cookies;
            }
            else if (syncInformation.User.IndexOf("@") != -1)
            {
                // A user name containing "@" also uses the user-only login, even when a group name
                // is stored.
                Response responseLoginUser = await CardSyncMethod.LoginPostAsync(syncInformation.User, syncInformation.SyncToken);

                if (responseLoginUser.StatusCode == HttpStatusCode.Conflict)
                {
                    throw new LoginConflictException($"他の同期クライアントが同期中です。時間をおいてから再度実行してください。");
                }
                else if (responseLoginUser.StatusCode != HttpStatusCode.OK)
                {
                    throw new LoginFailedException($"ログインできません。ユーザーアカウントの設定を見直して再度実行してください。");
                }

                cookies = responseLoginUser.Cookies;
            }
            else
            {
                // Any other user name is sent together with the group name through the
                // three-argument login overload.
                Response responseLoginGroup = await CardSyncMethod.LoginPostAsync(syncInformation.GroupName, syncInformation.User, syncInformation.SyncToken);

                if (responseLoginGroup.StatusCode == HttpStatusCode.Conflict)
                {
                    throw new LoginConflictException($"他の同期クライアントが同期中です。時間をおいてから再度実行してください。");
                }
                else if (responseLoginGroup.StatusCode != HttpStatusCode.OK)
                {
                    throw new LoginFailedException($"ログインできません。ユーザーアカウントの設定を見直して再度実行してください。");
                }

                cookies = responseLoginGroup.Cookies;
            }

            // These cookies carry the session and must be passed unchanged to AsyncClient and
            // every CardSyncMethod call below.
            return cookies;
        }

        /// <summary>
        /// Runs one full sync pass on the UI thread. When label1 is null, label2 must be non-null,
        /// because each progress update writes to one of them. Cancelling only leaves the current
        /// loop early: the remaining steps still run, and the method returns 0 on every path that
        /// does not throw.
        /// </summary>
        public async Task<int> AsyncClient(CookieContainer cookies, ProgressBar progressBar1, ProgressBar progressBar2, Label label1, Label label2)
        {
            Response responseGetUserInfo = await CardSyncMethod.UserStatus(cookies);
            // The status is saved to the database before the quota check, so even a run rejected
            // by the quota check leaves the latest server counts stored.
            SyncDBConnectionMethod.RegistSyncInformation(con, responseGetUserInfo.UserStatus);

            UserStatus = responseGetUserInfo.UserStatus;

            // The check is strictly greater-than: use_count 100 with max_count 100 passes, while
            // 101 throws and stops the sync before any table is touched.
            if (UserStatus.use_count > UserStatus.max_count)
            {
                throw new UserLimitCountException($"クラウド側で登録できるカード数を超えています。\nこれ以上は同期できません。\n<一般会員は100枚、プレミアム会員は2,000枚まで登録が出来ます>");
            }

            int correctStatus = GetCorrectStatusCount();
            // InitCorrectRequest runs only when the count is exactly 1; a count of 0 or 2 skips
            // it.
            if (correctStatus == 1)
            {
                InitCorrectRequest();
            }

            InitSyncTable_Card();
            string CardLastRevision = GetCardLastRevision();

            // クライアント側の最大画像数を取得
            int maxFileCount = GetUploadNum();

            // When the count is zero or negative the loop body never runs, so the percentage below
            // never divides by zero. With 3 items, the bar shows 33, 66 and then 100.
            for (int i = 0; i < maxFileCount; i++)
            {
                // UI処理
                int progressValue = 100 * (i + 1) / maxFileCount;
                progressBar1.Value = progressValue;
                if(label1 != null)
                {
                    label1.Text = $"カードデータ アップ:{i + 1} / {maxFileCount}";
                    // DoEvents pumps pending window messages so the label repaints and a cancel
                    // button click can set _cancelRequested before the next check.
                    Application.DoEvents();
                }
                else
                {
                    label2.Text = $"カードデータ アップ:{i + 1} / {maxFileCount}";
                    Application.DoEvents(); 
                }
                

                // 中断できるようにデバック
                await Task.Delay(10);

                // キャンセル発生
                if (_cancelRequested)
                {
                    // The break skips only the remaining upload steps; the temporary-file cleanup
                    // and the detail phase below still run.
                    break;
                }
            }

            // フォルダ上の一時ファイル削除
            QRCodeMethod.DeleteServerDB();

            // The detail phase mirrors the card loop above but drives progressBar2. It reuses
            // GetUploadNum for its count, after InitSyncTable_Record.
            InitSyncTable_Record();
            string CardRecordLastRevision = GetCardRecordLastRevision();

            // SyncTable_RecordのUPチェック
            int maxRecordFileCount = GetUploadNum();

            for (int i = 0; i < maxRecordFileCount; i++)
            {
                // UI処理
                int progressValue = 100 * (i + 1) / maxRecordFileCount;
                // The same 100 * (i + 1) / n formula applies here. For example, 4 details give 25,
                // 50, 75 and 100.
                progressBar2.Value = progressValue;
                if(label1 != null)
                {
                    label1.Text = $"カード明細 アップ:{i + 1} / {maxRecordFileCount}";
                    Application.DoEvents();
                }
                else
                {
                    label2.Text = $"カード明細 アップ:{i + 1} / {maxRecordFileCount}";
                    Application.DoEvents();
                }
                

                // 中断できるようにデバック
                await Task.Delay(10);

                // キャンセル発生
                if (_cancelRequested)
                {
                    break;
                }
            }

            // The card sync table is initialised again before the cloud download, and the
            // GetUploadNum call below then decides whether that download runs.
            InitSyncTable_Card();

            // クラウドからの更新呼出し
            if (GetUploadNum() != -3)
            {
                // Exceptions from the card-detail download inside AsyncClientWebCloud are not
                // caught there, so they reach this method's caller.
                await AsyncClientWebCloud(cookies, progressBar1, progressBar2, label1, label2);
            }
            else
            {
                return 0; // 戻り値が-3の場合 キャンセル(現段階では意味がない)
            }

            // A second status fetch after the download stores the counts as they stand once this
            // run has finished.
            Response responseGetUserInfo_Last = await CardSyncMethod.UserStatus(cookies);
            SyncDBConnectionMethod.RegistSyncInformation(con, responseGetUserInfo_Last.UserStatus);
            UserStatus = responseGetUserInfo_Last.UserStatus;

            return 0;
        }

        /// <summary>
        /// Applies one cloud card to the local tables. Any exception, including a null revision on
        /// the .Value access, is swallowed, so one bad card does not stop the loop in
        /// AsyncClientWebCloud. delete_ope 0 takes the new-card path; any other value takes the
        /// update path.
        /// </summary>
        private void AsyncClientRestore(SyncDataCard syncData, double? maxCardRevision)
        {
            // たまに開けないUD_cardがあるのでTryで囲う
            try
            {
                // カード削除のRev更新を削除。direct_regist API 実装によって、カード削除Revが飛ぶことの対策
                if(syncData.delete_ope == 0 && syncData.record_delete == 0)
                {
                    // クラウドのigroupXX_cardのidを保存
                    SyncDBConnectionMethod.UpdateCardRevisionID(con, syncData.sync_id, (long)syncData.revision.Value);
                }

                // 新規
                if (syncData.delete_ope == 0)
                {
                    // Card.ID(SyncTable_Card.RecNo) < Cloud.igroupXX_card.id(SyncDatacard.sync_id)であれば、登録処理を行わない（上り時点で登録済み）
                    if (SyncDBConnectionMethod.SearchSyncTable_Card(con, syncData.sync_id) != null)
                    {
                        // A sync table row with this cloud id already exists, so the card is not
                        // inserted a second time.
                        return;
                    }

                    // Cloud.igroupXXX_card.id(syncData.sync_id) < Card.ID(SyncTable_Card.RecNo)のカード登録時にPKの重複が発生する  
                    if (MainDBConnectionMethod.GetCardAll(con, Convert.ToInt32(syncData.sync_id)) == null)
                    {
                        // When no main card has an ID equal to the cloud id, any sync row under
                        // that id is removed before the sync row is written again below.
                        SyncDBConnectionMethod.DeleteSyncTableCard(con, syncData.sync_id);
                    }

                    SyncDBConnectionMethod.UpdateSyncTableCard(con, syncData);

                    CardAll cardAll = new CardAll(syncData, Image_path, con);
                    // The image is registered before the card row, using the same CardAll object,
                    // and RegisterCardAll returns the new local record number that links the sync
                    // row to the card.
                    MainDBConnectionMethod.RegisterCardImage(con, cardAll, Image_path);
                    int recNo = MainDBConnectionMethod.RegisterCardAll(con, cardAll);

                    SyncTable_Card newSyncTable_Card = new SyncTable_Card();
                    newSyncTable_Card.RecNo = recNo;
                    newSyncTable_Card.SyncID = syncData.sync_id;
                    newSyncTable_Card.LastSyncDatetime = newSyncTable_Card.LastModified = DateTime.Now;
                    newSyncTable_Card.ModifiedFlag = false;
                    // CorrectStatus 1 together with cleared flags marks the new row as matching
                    // the cloud, and the revision is stored as the long value converted to a
                    // string.
                    newSyncTable_Card.CorrectStatus = 1;
                    newSyncTable_Card.ConflictFlag = false;
                    newSyncTable_Card.ServerDeleteFlag = false;
                    newSyncTable_Card.RevisionID = ((long)syncData.revision).ToString();
                    newSyncTable_Card.RemoteUrl = null;

                    SyncDBConnectionMethod.RegisterSyncTable_Card(con, newSyncTable_Card);
                }
                // 更新
                else
                {
                    // Update path: the card is looked up by its cloud id to find the local record
                    // number in stc.RecNo.
                    SyncTable_Card stc = SyncDBConnectionMethod.SearchSyncTable_Card(con, syncData.sync_id);

                    // Card.ID(SyncTable_Card.RecNo)が見つからない時は処理スキップ
                    if (stc == null)
                    {
                        // A card missing locally is inserted only when its cloud update time is
                        // later than its creation time; if either time is null, the comparison is
                        // false and the card is skipped.
                        if (syncData.update_datetime_card > syncData.create_datetime_card)
                        {
                            // When a card already carries this cloud id, only its revision is
                            // recorded and nothing new is inserted.
                            if (SyncDBConnectionMethod.HasSameCardSyncID(con, syncData.sync_id))
                            {
                                SyncDBConnectionMethod.UpdateCardRevisionID(con, syncData.sync_id, (long)syncData.revision.Value);
                                return;
                            }

                            CardAll cardAll = new CardAll(syncData, Image_path, con);
                            MainDBConnectionMethod.RegisterCardImage(con, cardAll, Image_path);
                            int recNo = MainDBConnectionMethod.RegisterCardAll(con, cardAll);

                            SyncTable_Card newSyncTable_Card = new SyncTable_Card();
                            newSyncTable_Card.RecNo = recNo;
                            newSyncTable_Card.SyncID = syncData.sync_id;
                            newSyncTable_Card.LastSyncDatetime = newSyncTable_Card.LastModified = DateTime.Now;
                            newSyncTable_Card.ModifiedFlag = false;
                            newSyncTable_Card.CorrectStatus = 1;
                            newSyncTable_Card.ConflictFlag = false;
                            newSyncTable_Card.ServerDeleteFlag = false;
                            newSyncTable_Card.RevisionID = ((long)syncData.revision).ToString();
                            newSyncTable_Card.RemoteUrl = null;

                            SyncDBConnectionMethod.RegisterSyncTable_Card(con, newSyncTable_Card);
                        }
                        else
                        {
                            return;
                        }
                    }

                    // On this path delete_ope is never 0, so the test effectively passes whenever
                    // record_delete is 0. The card is then flagged as modified on the sync side,
                    // in conflict, and deleted on the server, and the method returns without
                    // overwriting local data.
                    if (syncData.delete_ope == 0 || syncData.record_delete == 0)
                    {
                        // ModifiedFlagCard、DeleteFlag、SyncModifiedFlagのフラグを下げる
                        SyncDBConnectionMethod.FalseModifiedFlagCard(con, syncData.sync_id);
                        SyncDBConnectionMethod.FalseDeleteFlagCard(con, syncData.sync_id);

                        // SyncModifiedFlagをTRUEに変更して同期対象フラグを立てる、競合検知（ConflictFlag）を立てる
                        SyncDBConnectionMethod.TrueSyncModifiedFlagCard(con, syncData.sync_id);
                        SyncDBConnectionMethod.TrueConflictFlagCard(con, syncData.sync_id);

                        SyncDBConnectionMethod.TrueServerDeleteFlagCard(con, syncData.sync_id);
                        return;
                    }

                    // When LastSyncDatetime is null the lifted comparison is false, so a card
                    // that was never synced is not overwritten here.
                    if (syncData.update_datetime_card > stc.LastSyncDatetime)
                    {
                        // Only cloud data newer than the last local sync overwrites the card: the
                        // sync table, the main card row under stc.RecNo, the revision and the
                        // last-sync time are all updated, in that order.
                        SyncDBConnectionMethod.UpdateSyncTableCard(con, syncData);

                        CardAll cardAll = new CardAll(syncData, Image_path, con);
                        MainDBConnectionMethod.UpdateCardAll(con, cardAll, stc.RecNo);

                        // 現在のRevを取得
                        SyncDBConnectionMethod.UpdateCardRevisionID(con, syncData.sync_id, (long)syncData.revision.Value);

                        // LastSyncに現在日時をセットする
                        SyncDBConnectionMethod.UpdateCardLastSyncDatetime(con, syncData.sync_id);

                        // ModifiedFlagCard、DeleteFlag、SyncModifiedFlagのフラグを下げる
                        SyncDBConnectionMethod.FalseModifiedFlagCard(con, syncData.sync_id);
                        SyncDBConnectionMethod.FalseDeleteFlagCard(con, syncData.sync_id);

                        // SyncModifiedFlagをTRUEに変更して同期対象フラグを立てる
                        SyncDBConnectionMethod.TrueSyncModifiedFlagCard(con, syncData.sync_id);
                    }
                }
                return;
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Downloads cloud cards and then card details, writing both into the local database. A
        /// failure in the card phase is swallowed so the detail phase still runs. Errors in the
        /// detail download or the reader loop are not caught here and reach the caller.
        /// </summary>
        private async Task AsyncClientWebCloud(CookieContainer cookies, ProgressBar progressBar1, ProgressBar progressBar2, Label label1, Label label2)
        {
            // たまに開けないUD_cardがあるのでTryで囲う
            try
            {
                Response responseGetCard = await CardSyncMethod.GetCard(cookies);

                // The stored card revision is read once and passed to each AsyncClientRestore
                // call.
                var maxCardRevision = SyncDBConnectionMethod.GetSyncInformation(con).CardRevision;

                foreach (SyncDataCard syncData in responseGetCard.SyncData)
                {
                    AsyncClientRestore(syncData, maxCardRevision);
                }
            }
            catch(Exception)
            {

            }

            Response responseGetCardRecord = await CardSyncMethod.GetCardRecord(cookies);

            // The stored detail revision is read here.
            var maxCardRecordRevision = SyncDBConnectionMethod.GetSyncInformation(con).CardRecordRevision;

            // WebCloudに存在してクライアントで登録済みのカード明細データ検索用
            using (OleDbDataReader dataReader = MainDBConnectionMethod.GetCardRecordIDList(con))
            {
                // Each local detail row is compared against the whole cloud detail list, so the
                // work grows as local rows × cloud rows.
                while (dataReader.Read())
                {
                    // SyncTableRecord情報取得
                    SyncTable_Record localRecord = new SyncTable_Record();
                    // The columns are read by position 0 to 8, so this code depends on the column
                    // order returned by GetCardRecordIDList.
                    localRecord.RecNo = dataReader.GetInt32(0);                                                         // カードID
                    localRecord.ID = dataReader.GetInt32(1);                                                            // カード明細ID

                    localRecord.SyncID = dataReader.GetString(2);                                                       // クラウドカードID
                    localRecord.ModifiedFlag = dataReader.GetBoolean(3);                                                // カードデータの更新フラグ
                    localRecord.CorrectStatusCard = Convert.ToBoolean(dataReader.GetInt32(4));                          // カードデータの整合性確認
                    localRecord.ConflictFlag = dataReader.GetBoolean(5);                                                // カードデータの競合検知

                    // Null columns become a null revision, a null last-sync time or the remote URL
                    // "0".
                    localRecord.RevisionID = dataReader.IsDBNull(6) ? null : dataReader.GetString(6);                   // サーバーのRevID
                    localRecord.LastSyncDatetime = dataReader.IsDBNull(7) ? (DateTime?)null : dataReader.GetDateTime(7);                              // カードデータの最終同期日時（MDB）

                    localRecord.RemoteUrl = dataReader.IsDBNull(8) ? "0" : dataReader.GetString(8);                     // 遠隔操作用URL

                    // 処理NO
                    localRecord.ModifiedFlag = false;
                    // The two flags read from columns 3 and 5 are overwritten with false here and
                    // are not used as read.
                    localRecord.ConflictFlag = false;

                    if(label1 != null)
                    {
                        label1.Text = $"カード明細 リストア:{localRecord.RecNo}";
                        Application.DoEvents();
                    }
                    else
                    {
                        label2.Text = $"カード明細 リストア:{localRecord.RecNo}";
                        Application.DoEvents();
                    }
                    

                    foreach (SyncDataCardRecord recordSyncData in responseGetCardRecord.SyncDataCardRecord)
                    {
                        // A cloud detail belongs under the card whose cloud id it names.
                        if (recordSyncData.card_sync_id != localRecord.SyncID)
                        {
                            // Cloud details that belong to other cards are skipped, so each cloud
                            // detail is handled only under the local rows of its own card.
                            continue;
                        }

                        // たまに開けないUD_cardがあるのでTryで囲う
                        try
                        {
                            // 新規
                            if (recordSyncData.delete_ope == 0)
                            {
                                // Card.ID(SyncTable_Card.ID)と連動しているC.leteUD_card.conID(SyncDataCardRecord.con_id)が同じ場合
                                if (SyncDBConnectionMethod.HasSameCardRecordSyncID(con, recordSyncData.sync_id))
                                {
                                    //SyncModifiedFlagCardがTRUE場合はクラウドの同期対象フラグを立てる＋LastSyncDateTimeから明細の最新データを取得する
                                    if (localRecord.SyncID != null && localRecord.SyncModifiedFlag)
                                    {
                                    }
                                    else
                                    {
                                        // A null LastSyncDatetime makes this lifted comparison
                                        // false, so only a cloud update after the last sync
                                        // updates the revision.
                                        if (localRecord.SyncID != null && recordSyncData.update_datetime_card > localRecord.LastSyncDatetime)
                                        {
                                            SyncDBConnectionMethod.UpdateCardRecordRevisionID(con, recordSyncData.sync_id, (long)recordSyncData.revision);
                                        }
                                    }
                                }
                                else
                                {
                                    // クラウドに該当IDのレコードがあるかだけ検索（bool）
                                    if (MainDBConnectionMethod.GetCardRecord(con, localRecord.RecNo, localRecord.ID) != null)
                                    {
                                        // This delete is keyed by localRecord.SyncID, which holds
                                        // the card's cloud id from column 2, not the detail's own
                                        // sync_id.
                                        SyncDBConnectionMethod.DeleteSyncTableCardRecord(con, localRecord.SyncID);
                                    }

                                    // 新規登録
                                    CardRecord cardRecord = new CardRecord(recordSyncData);
                                    // The returned id is the new local detail ID; it is passed to
                                    // RegisterSyncTable_Record to link the sync row.
                                    int id = MainDBConnectionMethod.RegisterCardRecord(con, cardRecord, localRecord.RecNo);

                                    SyncDBConnectionMethod.UpdateSyncTableCardRecord(con, recordSyncData, localRecord.RecNo, localRecord.ID);

                                    SyncTable_Record newSyncTable_Record = new SyncTable_Record();
                                    newSyncTable_Record.RecNo = localRecord.RecNo;
                                    newSyncTable_Record.SyncID = recordSyncData.sync_id;
                                    // The explicit cast throws when the cloud update time is null;
                                    // that exception is swallowed by the catch for this detail
                                    // alone.
                                    newSyncTable_Record.LastSyncDatetime = newSyncTable_Record.LastModified = (DateTime)recordSyncData.update_datetime_card;
                                    newSyncTable_Record.ModifiedFlag = false;
                                    newSyncTable_Record.CorrectStatusCard = true;
                                    newSyncTable_Record.ConflictFlag = false;
                                    newSyncTable_Record.RevisionID = ((long)recordSyncData.revision).ToString();
                                    newSyncTable_Record.RemoteUrl = null;

                                    SyncDBConnectionMethod.RegisterSyncTable_Record(con, newSyncTable_Record, id);
                                }
                            }
                            else
                            {
                                // カード明細のみが削除の場合
                                SyncDBConnectionMethod.DeleteSyncTableCardRecord(con, recordSyncData.sync_id);
                            }

                        }
                        catch(Exception)
                        {

                        }

                    }
                }
            }
            // After all details are processed, the cloud user information is handled through the
            // same shared connection.
            SyncDBConnectionMethod.GetCloudUserInfo(con);
        }
    }
}
