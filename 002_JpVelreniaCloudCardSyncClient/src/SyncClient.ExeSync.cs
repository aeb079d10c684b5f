/*
 * Runs one full card synchronisation pass between the local main database and a cloud sync server,
 * driven from a form. exe_sync gets a token and reads the card's sync entry. It then picks a
 * branch by whether that entry has a local RecNo, a cloud ID and a deleted flag, registers the
 * card on whichever side lacks it, pulls inserted, updated and deleted records from the cloud, and
 * pushes local card records up. Every database step shares the one connection held in
 * dbData.loginDB, and progress is shown on label1.
 */
using System;
using System.Data;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public partial class SyncClient
    {
        /// <summary>
        /// Returns 0 when the pass completes, and errors come out as exceptions. str, the card's
        /// sync entry, changes along the way: its ID is filled in after cloud registration or
        /// replaced by record sync IDs, and later steps read those new values.
        /// </summary>
        public async Task<int> exe_sync(CookieContainer cookies, ProgressBar progressBar1, ProgressBar progressBar2,Label label1,Label label2)
        {
            // An exception from any step, including network and database calls, closes the shared
            // connection and goes on to the caller.
            try
            {
                label1.Text = "ファイルパス作成";
                // Awaiting a short delay on the UI thread hands control back to the message loop,
                // so the new label1 text is painted before the next blocking step; the same
                // pattern follows each label change.
                await Task.Delay(1);
                // These two calls run before any network call; the client credentials and sync
                // keys used below are read from dbData.
                new_config_file_save();
                
                //Main処理開始
                split_data();

                // Endpoints for the token, sync-table, card and record requests used in the rest
                // of the pass.
                string auth_url = "https://cardsync.example/connect/token";
				string login_url = "https://cardsync.example/api/auth/";
				string url_sync = "https://cardsync.example/api/sync/";
				string url_getCard = "https://cardsync.example/api/cards/";
				string url_getRecord = "https://cardsync.example/api/records/";

                // The token returned here is passed to every later cloud call in this pass.
                string access_token = await GetAccessToken(auth_url, dbData.loginDB.client_id, dbData.loginDB.client_secret);
                
                label1.Text = "取得カード情報";
                await Task.Delay(1);
                SyncTable_Card str = null;

                //Syncサーバーからカード情報取得
                str = await get_sync_table(url_sync, access_token, dbData.syncKeyData.CardNo, dbData.syncKeyData.Sync_id);

                // All revision counters start at 0. Only revision_count3 is ever reassigned from a
                // call result; the others are never changed or are reset to 0, so the sync records
                // and send calls below receive 0.
                long revision_count = 0;
                long revision_count2 = 0;
                long revision_count3 = 0;
                long revision_count4 = 0;
                long revision_count5 = 0;
                long revision_count6 = 0;

                // A null entry means nothing was found for the configured card number: a message
                // box reports it and the pass goes straight to the refresh steps.
                if (str != null)
                {


                    //カード:同期サーバーにあるがメインには存在しない場合
                    if (str.RecNo == null && str.is_deleted == false)
                    {
                        // Case: the cloud has a live card with no local RecNo. The card is created
                        // locally from the cloud data, then fetched and written into the main
                        // database.
                        new_create_MainDBregister(str, access_token, url_getCard);

                        var data1 = GetcardAll(url_getCard, access_token, Convert.ToInt32(str.RecNo));
                        
                        CardRecord cardRecord = this.ConvertResponseToCardRecord(data1, dbData.cardRecord);
                        
                        //更新処理
                        this.dbData.loginDB.con.Open();
                        // Each database call is wrapped in its own Open and Close of the shared
                        // connection; SqlConnection.Open throws if the connection is already open,
                        // so every Close must run before the next Open.
                        MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str.RecNo, str.ID);
                        this.dbData.loginDB.con.Close();
                    }

                    // Called for every found entry, whatever branch ran above, with the RecNo as
                    // it stands at this point.
                    FormEntryCardNo(str.RecNo);

                    //カード:同期サーバーに無い場合
                    if (str.RecNo != null && str.ID == null)
                    {
                        // Case: a local card exists but has no cloud ID. Register creates it in
                        // the cloud, and the returned ID is kept on str so that the sync record
                        // below, saved with revision 0, and all later steps use it.
                        str.ID = Register(str, access_token, url_getCard);

                        SyncTable_Record syncTable_Record = new SyncTable_Record();

                        syncTable_Record.card_sync_id = str.sync_id;
                        syncTable_Record.device_token = dbData.syncKeyData.Device_token.ToString();
                        syncTable_Record.revision = revision_count;

                        var data1 = GetcardAll(url_getCard, access_token, Convert.ToInt32(str.RecNo));

                        //1回目同期データ保存する
                        this.dbData.loginDB.con.Open();
                        SyncDBConnectionMethod.RegisterSyncTable_Record(this.dbData.loginDB.con,syncTable_Record, str.ID);
                        this.dbData.loginDB.con.Close();
                    }

                    //カード:メインでソフトを立ち上げた場合(通常の動作)
                    else if (str.RecNo != null)
                    {
                        // Case: both RecNo and ID exist. The local card number is looked up by
                        // sync_id and a main-database card record is registered against it, both
                        // within one Open and Close; that looked-up number, not str.RecNo, is then
                        // used for the card fetch.
                        this.dbData.loginDB.con.Open();
                        int card_sync_id = SyncDBConnectionMethod.GetCardRecNo(this.dbData.loginDB.con, str.sync_id);
                        
                        CardRecord cardRecord = new CardRecord();
                        cardRecord.card_sync_id = str.sync_id;

                        MainDBConnectionMethod.RegisterCardRecord(this.dbData.loginDB.con, cardRecord, card_sync_id);
                        this.dbData.loginDB.con.Close();

                        var data1 = GetcardAll(url_getCard, access_token, card_sync_id);

                        SyncTable_Record syncTable_Record = new SyncTable_Record();

                        syncTable_Record.card_sync_id = str.sync_id;
                        syncTable_Record.device_token = dbData.syncKeyData.Device_token.ToString();
                        syncTable_Record.revision = revision_count;

                        //1回目同期データ保存する
                        this.dbData.loginDB.con.Open();
                        SyncDBConnectionMethod.RegisterSyncTable_Record(this.dbData.loginDB.con,syncTable_Record, str.ID);
                        this.dbData.loginDB.con.Close();
                        
                    }


                    //データが存在
                    if (str.RecNo != null)
                    {

                        //同期サーバーのカードが削除された状態
                        if (str.is_deleted == true)
                        {
                            // The cloud card is marked deleted: local records are reset and
                            // removed and the local card is detached. The card and all its records
                            // are then sent as new, and each returned entry is read back and
                            // written into the main database.
                            label1.Text = "カード情報同期中20";
                            await Task.Delay(1);
                            //デバイス(メイン)のレコードをCloudのレコードの状態に更新(ボリューム更新とか)
                            SetRecordInfo_local("0.");

                            //メインのレコードが削除
                            DeleteCardRecord_Local_ALL();

                            //メインのカードをデバイス同期IDから無効に
                            DeleteCardRecord_LocalCard(str.RecNo);

                            //メインのカードを新規作成
                            var syncdatasSet2 = await sync_send_New_AllRecords(access_token, str, revision_count);


                            foreach (var syncdata in syncdatasSet2)
                            {

                                // Entries with an empty sync_id have nothing to read back and are
                                // skipped.
                                if (syncdata.sync_id == "")
                                    continue;

                                SyncTable_Card str2 = await get_sync_table(url_sync, access_token, syncdata.sync_id);
                                var data2 = GetcardAll(url_getCard, access_token, Convert.ToInt32(str2.RecNo));

                                // The outcome is recorded in proccessClass, whose n field is
                                // checked at the end of the pass before the form's card number is
                                // reset to "0".
                                if (Convert.ToInt32(data2.card.data.recno) >= 1)
                                {                                
                                    proccessClass.set(0, 1);
                                
                                }
                                else
                                {
                                    proccessClass.set(0, 0);

                                }

                                var data = GetRecordAll(url_getRecord, access_token, syncdata.sync_id);

                                CardRecord cardRecord = this.ConvertResponseToCardRecord(data, dbData.cardRecord);

                                //更新処理
                                this.dbData.loginDB.con.Open();
                                // The update targets the entry's own RecNo and ID, read above from
                                // its sync_id.
                                MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str2.RecNo, str2.ID);
                                this.dbData.loginDB.con.Close();
                            }
                        }
                        else
                        {
                            //Cloud(同期)のリストのうちメインに存在しないIDのレコードを作成
                            var syncdatasSet = await sync_send_InsertRecords(access_token, str, revision_count2);

                            // Walks the records the cloud has that the main database lacks. An
                            // entry whose card has a RecNo of 1 or more is relinked and updated in
                            // place. The first entry whose card has none triggers re-creating the
                            // card locally and ends the loop through break, so later entries are
                            // not handled here.
                            foreach (var syncdata in syncdatasSet)
                            {
                                // Empty IDs are skipped, otherwise the Convert.ToInt32 at the end
                                // of the first branch could throw on them.
                                if (syncdata.sync_id == "")
                                    continue;

                                //Cloud:カードIDの参照(Recno)を取り逃がす時があるので
                                SyncTable_Card str2 = await get_sync_table(url_sync, access_token, syncdata.sync_id);
                                var data2 = GetcardAll(url_getCard, access_token, Convert.ToInt32(str2.RecNo));
                                
                                //メインDB:削除されていた場合
                                if (Convert.ToInt32(data2.card.data.recno) >= 1)
                                {
                                    this.dbData.loginDB.con.Open();
                                    // The sync record for this entry is relinked to the card's
                                    // current ID before its data is read back.
                                    SyncDBConnectionMethod.UpdateSyncTable_RecordID(this.dbData.loginDB.con, syncdata.sync_id, str.ID);
                                    this.dbData.loginDB.con.Close();
                                    
                                    //同期IDの取り間違い確認
                                    var data = GetRecordAll(url_getRecord, access_token, syncdata.sync_id);

                                    CardRecord cardRecord = this.ConvertResponseToCardRecord(data, dbData.cardRecord);

                                    //更新処理
                                    this.dbData.loginDB.con.Open();
                                    MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str.RecNo, str.ID);
                                    this.dbData.loginDB.con.Close();

                                    // str.ID becomes this entry's sync_id as a number, so the next
                                    // entry is relinked and updated under it. For example, with
                                    // entries "12" then "15", the first is linked to the starting
                                    // ID and the second to 12, after which str.ID is 15.
                                    str.ID = Convert.ToInt32(syncdata.sync_id);
                                
                                //Cloud:削除されていた場合
                                }else
                                {
                                    //同期サーバーにあるがメインには存在しない場合
                                    SyncTable_Card str3 = await get_sync_table(url_sync, access_token, syncdata.sync_id);
                                    // This path re-creates the card locally from the entry's sync
                                    // data. It registers a card record under str.RecNo that
                                    // carries the outer card's sync_id, and marks the revision
                                    // through SyncTable_RecordSet_revision_True.
                                    new_create_MainDBregister(str3, access_token, url_getCard);

                                    CardRecord cardRecord = new CardRecord();
                                    cardRecord.card_sync_id = str.sync_id;

                                    var data1 = GetcardAll(url_getCard, access_token, Convert.ToInt32(str.RecNo));
                                    this.dbData.loginDB.con.Open();
                                    int recNo = MainDBConnectionMethod.RegisterCardRecord(this.dbData.loginDB.con, cardRecord, Convert.ToInt32(str.RecNo));
                                    this.dbData.loginDB.con.Close();


                                    //更新処理
                                    this.dbData.loginDB.con.Open();
                                    MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str.RecNo, str.ID);
                                    this.dbData.loginDB.con.Close();

                                    SyncTable_RecordSet_revision_True(access_token, str, cardRecord, revision_count4);

                                    break;
                                }
                            }

                            // メインDB側に新規データがあるので同期サーバーに送信

                            DataSet dataSet = new DataSet();

                            dataSet = null;

                            this.dbData.loginDB.con.Open();

                            // All main-database card records are loaded, and each row is pushed to
                            // the cloud. The revision returned for one row is passed in for the
                            // next, starting at 0.
                            dataSet = MainDBConnectionMethod.GetCardRecords(this.dbData.loginDB.con);

                            this.dbData.loginDB.con.Close();

                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                revision_count3 = SyncDataSet(access_token, str, row, dbData.cardRecord, 0, revision_count3);
                                revision_count5 = 0;
                            }
                            // Records the cloud reports as updated are each read back and written
                            // into the main database under the card's RecNo and current ID, which
                            // the insert loop may have changed.
                            var syncdatasSet2 = await sync_send_UpdateRecords(access_token, str, revision_count5);
                            foreach (var syncdata in syncdatasSet2)
                            {
                                if (syncdata.sync_id == "")
                                    continue;

                                var data = GetRecordAll(url_getRecord, access_token, syncdata.sync_id);

                                CardRecord cardRecord = this.ConvertResponseToCardRecord(data, dbData.cardRecord);

                                //更新処理
                                this.dbData.loginDB.con.Open();
                                MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str.RecNo, str.ID);
                                this.dbData.loginDB.con.Close();
                            }
                            // The same read-back is done for records the cloud reports as deleted.
                            var syncdatasSet3 = await sync_send_DeleteRecords(access_token, str, revision_count6);
                            foreach (var syncdata in syncdatasSet3)
                            {
                                if (syncdata.sync_id == "")
                                    continue;

                                var data = GetRecordAll(url_getRecord, access_token, syncdata.sync_id);

                                CardRecord cardRecord = this.ConvertResponseToCardRecord(data, dbData.cardRecord);

                                //更新処理
                                this.dbData.loginDB.con.Open();
                                MainDBConnectionMethod.UpdateCardRecord(this.dbData.loginDB.con, cardRecord, str.RecNo, str.ID);
                                this.dbData.loginDB.con.Close();
                            }

                            //Cloudから全情報持ってきて(ActWithが新規に作った場合)
                            if (str.ID == null)
                            {
                                //0:Cloudでのレコード削除
                                //1:レコード新規作成
                                DoSetRecord_Local(syncdatasSet2, syncdatasSet, 1, proccessClass);

                                //Cloudでのレコード追加
                                str.ID = Register(str, access_token, url_getCard);

                                // Registers a card that still has no cloud ID after the record passes
                                // and saves a sync record with revision_count, which is never changed
                                // in this method and so is always 0 here.
                                SyncTable_Record syncTable_Record = new SyncTable_Record();

                                syncTable_Record.card_sync_id = str.sync_id;
                                syncTable_Record.device_token = dbData.syncKeyData.Device_token.ToString();
                                syncTable_Record.revision = revision_count;
                                
                                //同期データ保存
                                this.dbData.loginDB.con.Open();
                                SyncDBConnectionMethod.RegisterSyncTable_Record(this.dbData.loginDB.con,syncTable_Record, str.ID);
                                this.dbData.loginDB.con.Close();
                            }
                        }
                    }
                    else
                    {
                        // A found entry that has no RecNo at this point, such as a cloud card
                        // marked deleted, is created locally from the cloud data.
                        new_create_MainDBregister(str, access_token, url_getCard);

                    }
                }

                else
                {
                    MessageBox.Show("カードNoが見つかりません");
                }


                //随時新規にしていく
                label1.Text = "カード情報自動同期中";
                await Task.Delay(1);
                // Runs even when str is null. Afterwards the form's card number is reset to "0"
                // when proccessClass.n is 0, and the form display is refreshed.
                Read_New_AllRecords(access_token, str);
                if (proccessClass.n == 0)
                {
                    FormEntryCardNo("0");
                    
                }
                FormReadDisplay();


                label1.Text = "照合処理";
                await Task.Delay(1);
                // The matching step runs on a thread-pool thread so the UI thread stays
                // responsive; the await keeps exe_sync from returning until it finishes and brings
                // any exception it throws back here.
                await Task.Run(() =>
                MainSql_TrueFlase_CnageAll()
                );
            }
            catch (Exception e)
            {
                // A call that failed between an Open and its Close left the shared connection open.
                this.dbData.loginDB.con.Close();
                // Closing a SqlConnection that is already closed has no effect, so the Close above
                // also runs when the failure happened outside an Open/Close pair; throw; passes
                // the exception on with its original stack trace.
                throw;
            }
            // Reached only when every step succeeded; a failure leaves through the exception.
            return 0;
        }
    }
}
