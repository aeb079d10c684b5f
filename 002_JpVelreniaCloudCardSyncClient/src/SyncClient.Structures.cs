/*
 * Declares an empty part of the SyncClient partial class and a set of plain data classes made only
 * of public auto-properties, with no logic of their own. Per the region headings, SyncInformation
 * and UserStatus carry values exchanged with the web server, while the table classes mirror rows
 * saved to the database. Every property has a public getter and setter, so instances can be built
 * with object initializers. Nothing here validates values or enforces ranges.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using Jp.Velrenia.Cloud.CardSyncClient.Properties;
using System.Windows.Forms;


namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// カード情報コピー同期クラス
    /// </summary>
    public partial class SyncClient
    {
    }


    #region Web サーバーとの情報をやり取りするための構造体

    /// <summary>
    /// Groups the user, group name and sync token with the two nullable revision numbers; the
    /// strings stay null until set.
    /// </summary>
    public class SyncInformation
    {
        public string User { get; set; }
        public string GroupName { get; set; }
        public string SyncToken { get; set; }
        /// <summary>
        /// The last card (LastSyncInformation Id 1) and card-detail (Id 2) revisions; null when
        /// none is stored.
        /// </summary>
        public double? CardRevision { get; set; }
        public double? CardRecordRevision { get; set; }
    }

    public class UserStatus
    {
        public string accountname { get; set; }
        public string subaccount { get; set; }
        public string username { get; set; }
        public string group_name { get; set; }
        /// <summary>
        /// Counts and service values are doubles, so the type alone allows fractional or negative
        /// numbers; nothing here checks them.
        /// </summary>
        public double max_count { get; set; }
        public double share_service { get; set; }
        public double addmobile_service { get; set; }
        public double correct_service { get; set; }
        public double use_count { get; set; }
        public double use_share { get; set; }
        public double use_correct_service { get; set; }
        /// <summary>
        /// The three datetime fields are kept as strings and are not parsed in this class, so their
        /// format is whatever text is assigned.
        /// </summary>
        public string last_modify_datetime { get; set; }
        public string last_correct_datetime { get; set; }
        public string expire_plan_datetime { get; set; }
        public double correct_target { get; set; }
    }
    #endregion


    #region データベースに保存する構造体

    /// <summary>最終同期情報テーブル構造体</summary>
    public class LastSyncInfomationTable
    {
        /// <summary>
        /// LastRevision is a string, whereas SyncInformation holds revisions as nullable doubles,
        /// so moving a value between them needs a conversion.
        /// </summary>
        public int      Id                  { get; set; }
        public string   LastRevision        { get; set; }
        public DateTime LastModifyDatetime  { get; set; }
    }

    /// <summary>同期情報テーブル構造体</summary>
    public class SyncInfomationTable
    {
        /// <summary>ID</summary>
        public int      Id                  { get; set; }

        /// <summary>同期ユーザー固有キー</summary>
        public string   UniqueKey           { get; set; }

        /// <summary>ユーザーID</summary>
        public string   User                { get; set; }

        /// <summary>ユーザーID（旧サブアカウント）</summary>
        public string   SubUser             { get; set; }

        /// <summary>パスワード</summary>
        public string   Password            { get; set; }

        /// <summary>同期識別子</summary>
        public string   SyncToken           { get; set; }

        /// <summary>複数端末で使うステータス</summary>
        public int      ShareStatus         { get; set; }

        /// <summary>端末管理個数（前回のもの）</summary>
        public int      AddCountStatus      { get; set; }

        /// <summary>端末管理個数（今の数字）</summary>
        public int      AddMobileStatus     { get; set; }
    }

    /// <summary>同期テーブル構造体（共有カード）</summary>
    public class SyncTable_Card
    {
        /// <summary>
        /// Carries RecNo and SyncID for a card; in a new instance every Boolean flag starts false
        /// and CorrectStatus starts at 0.
        /// </summary>
        public int      RecNo               { get; set; }
        public string   SyncID              { get; set; }
        public string   RevisionID          { get; set; }
        /// <summary>
        /// LastSyncDatetime is nullable and may hold no value, while LastModified is a plain
        /// DateTime that stays DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime? LastSyncDatetime   { get; set; }
        public DateTime LastModified        { get; set; }
        public Boolean  ModifiedFlag        { get; set; }
        public Boolean  DeleteFlag          { get; set; }
        public Boolean  ShareFlag           { get; set; }
        public Boolean  CorrectRequest      { get; set; }
        public Int32    CorrectStatus       { get; set; }
        public Boolean  ConflictFlag        { get; set; }
        public Boolean  ServerDeleteFlag    { get; set; }
        public Boolean  SyncModifiedFlag    { get; set; }
        /// <summary>The remote-operation URL (not stored).</summary>
        public string   RemoteUrl           { get; set; }
    }

    /// <summary>同期テーブル構造体（カード情報）</summary>
    public class SyncTable_Record
    {
        /// <summary>
        /// Card-detail row with its own ID beside the RecNo and SyncID also found in
        /// SyncTable_Card; it repeats that class's modified, delete, conflict, server-delete and
        /// sync-modified flags but has no share or correction-request fields.
        /// </summary>
        public string   SyncID           { get; set; }
        public Int32    ID               { get; set; }
        public Int32    RecNo            { get; set; }
        public string   RevisionID       { get; set; }
        /// <summary>
        /// As in SyncTable_Card, only LastSyncDatetime is nullable; LastModified defaults to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LastSyncDatetime { get; set; }
        public DateTime LastModified     { get; set; }
        public Boolean  ModifiedFlag     { get; set; }
        public Boolean  DeleteFlag       { get; set; }
        public Boolean  ConflictFlag     { get; set; }
        public Boolean  ServerDeleteFlag { get; set; }
        public Boolean  SyncModifiedFlag { get; set; }
        /// <summary>The card's consistency check and remote-operation URL, read with the record (not stored).</summary>
        public Boolean  CorrectStatusCard { get; set; }
        public string   RemoteUrl        { get; set; }
    }
    #endregion
}
