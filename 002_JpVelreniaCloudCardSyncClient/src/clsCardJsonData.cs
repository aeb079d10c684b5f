/*
 * Holds the card data that sync moves between the cloud and this client: sync metadata, card
 * fields, addresses, extension fields, detail records and images. CardAll gathers one downloaded
 * card. It points its Card and CardExt at the objects inside its SyncDataCard and decodes the two
 * base64 images into memory streams. CardImage keeps the image streams out of the XML that is
 * serialized. CardRecord takes the content fields of a SyncDataCardRecord and leaves the sync
 * metadata behind. CardRecordAll pairs the two. The remaining types are plain property bags.
 */
using System;
using System.Data.OleDb;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Xml.Serialization;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public class CardAll
    {
        /// <summary>
        /// Card and CardExt are set to the same instances as SyncData.card and SyncData.ext, so an
        /// edit made through one property shows through the other.
        /// </summary>
        public SyncDataCard SyncData { get; set; }
        public Card Card { get; set; }
        public CardExt CardExt { get; set; }

        /// <summary>
        /// Not part of the uploaded XML: XmlSerializer cannot write its MemoryStreams.
        /// </summary>
        [XmlIgnore]
        public CardImage cardImage { get; set; }

        public CardAll()
        {
            // Creating CardImage here lets the chained constructor fill its streams without a null
            // check. The other four streams stay null and both degree values stay 0 until
            // something sets them.
            cardImage = new CardImage();
        }

        /// <summary>
        /// Builds the card from one cloud card of CardSyncMethod.GetCard, which carries the card,
        /// its extension fields and its images (base64 JPEG, or null when the side has none).
        /// Nothing is read from or written to the database, and imagePath is not needed here:
        /// RegisterCardImage saves the images.
        /// </summary>
        public CardAll(SyncDataCard syncData, string imagePath, OleDbConnection con) : this()
        {
            SyncData = syncData;
            // A null syncData throws NullReferenceException here, after SyncData has already been
            // assigned.
            Card = syncData.card;
            CardExt = syncData.ext;
            // Each side is decoded only when its string is present. A malformed base64 string
            // throws FormatException from Convert.FromBase64String, so if the front fails the back
            // is never set. Each stream starts at position 0 over the decoded bytes.
            cardImage.JpgFore = syncData.image1 == null ? null : new MemoryStream(Convert.FromBase64String(syncData.image1));
            cardImage.JpgBack = syncData.image2 == null ? null : new MemoryStream(Convert.FromBase64String(syncData.image2));
        }
    }

    /// <summary>
    /// Holds up to six image streams, a front and a back of three kinds, plus one integer per side.
    /// The CardAll constructor fills only the two JPEG streams.
    /// </summary>
    public class CardImage
    {
        public MemoryStream JpgFore { get; set; }
        public MemoryStream JpgBack { get; set; }
        public MemoryStream TiffFore { get; set; }
        public MemoryStream TiffBack { get; set; }
        public MemoryStream ThumFore { get; set; }
        public MemoryStream ThumBack { get; set; }
        public int DegreeFore { get; set; }
        public int DegreeBack { get; set; }
    }

    /// <summary>
    /// Pairs a SyncDataCardRecord with a CardRecord. Both properties start null, and nothing in
    /// these types fills them.
    /// </summary>
    public class CardRecordAll
    {
        public SyncDataCardRecord syncdata { get; set; }
        public CardRecord cardrecord { get; set; }
    }

    public class SyncDataCard
    {
        public string sync_id { get; set; }
        /// <summary>
        /// This is nullable, so a card may carry no revision. SyncDataCardRecord.revision, by
        /// contrast, is a plain double that reads 0 unless set.
        /// </summary>
        public double? revision { get; set; }
        public bool delete_flag { get; set; }
        public string modify_datetime { get; set; }
        public bool share_flag { get; set; }
        public bool correct_request { get; set; }
        public int correct_status { get; set; }
        public string owner_username { get; set; }
        /// <summary>
        /// Nullable so that an unset value stays distinct from false.
        /// </summary>
        public bool? user_correct { get; set; }
        /// <summary>
        /// 0 for a live card; any other value marks a deletion on the cloud.
        /// </summary>
        public int delete_ope { get; set; }
        public int record_delete { get; set; }
        /// <summary>
        /// The card timestamps are nullable DateTime values, while modify_datetime stays a string.
        /// </summary>
        public DateTime? update_datetime_card { get; set; }
        public DateTime? create_datetime_card { get; set; }
        /// <summary>
        /// The card content that CardSyncMethod.GetCard receives with the sync data; null elsewhere.
        /// </summary>
        public Card card { get; set; }
        public CardExt ext { get; set; }
        public string image1 { get; set; }
        public string image2 { get; set; }
    }
    public class SyncDataCardRecord
    {
        public string sync_id { get; set; }
        public double revision { get; set; }
        public bool delete_flag { get; set; }
        public string modify_datetime { get; set; }
        public bool share_flag { get; set; }
        public string owner_username { get; set; }
        /// <summary>
        /// 0 for a live record; any other value marks a deletion on the cloud.
        /// </summary>
        public int delete_ope { get; set; }
        public DateTime? update_datetime_card { get; set; }
        /// <summary>
        /// The CardRecord constructor copies this unchanged into CardRecord.card_sync_id.
        /// </summary>
        public string card_sync_id { get; set; }
        public string record_datetime1 { get; set; }
        public string record_datetime2 { get; set; }
        public string record_subject { get; set; }
        public string record_keyword { get; set; }
        /// <summary>
        /// This is a double on both this class and CardRecord, so the constructor copies it without
        /// any conversion.
        /// </summary>
        public double record_keywordcolor { get; set; }
        public string record_memo { get; set; }
    }

    public class Card
    {
        public string sync_id { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string fnamer { get; set; }
        public string lnamer { get; set; }
        public string cname { get; set; }
        public string cnamer { get; set; }
        public int nameorder { get; set; }
        public string prefix { get; set; }
        public string assign { get; set; }
        public string title { get; set; }
        public string group { get; set; }
        public string create_datetime { get; set; }
        public int language { get; set; }
        public string creator { get; set; }
        /// <summary>
        /// address1 and address2 start null, and nothing in these types creates them.
        /// </summary>
        public Address address1 { get; set; }
        public Address address2 { get; set; }
        /// <summary>
        /// These flags are separate from the image strings of SyncDataCard. The CardAll constructor
        /// does not read them and tests image1 and image2 for null instead.
        /// </summary>
        public bool have_image1 { get; set; }
        public bool have_image2 { get; set; }
        /// <summary>
        /// M_CARD_INFO.CARDINFOID of the card, without braces.
        /// </summary>
        public string cardinfoid_for_sync { get; set; }
    }

    /// <summary>
    /// One address of a card: address1 is the front (AddressTable PageNo 1), address2 the back
    /// (PageNo 2).
    /// </summary>
    public class Address
    {
        public string place { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string address_3 { get; set; }
        public string address_4 { get; set; }
        public int addressorder { get; set; }
        public string tel1 { get; set; }
        public string tel2 { get; set; }
        public string tel3 { get; set; }
        public string tel4 { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public string url { get; set; }
        public string skype { get; set; }
    }

    public class CardExt
    {
        public string visitdate { get; set; }
        public string visitplace { get; set; }
        public string visitsubject { get; set; }
        public string visitremark { get; set; }
        public string visitmemo { get; set; }
        public string modifydatetime { get; set; }
        public string createdatetime { get; set; }
        public bool mark1 { get; set; }
        public bool mark2 { get; set; }
        public bool mark3 { get; set; }
        public bool mark4 { get; set; }
        public bool mark5 { get; set; }
        public bool mark6 { get; set; }
        public bool mark7 { get; set; }
        public bool mark8 { get; set; }
        public bool extmark1 { get; set; }
        public bool extmark2 { get; set; }
        public bool extmark3 { get; set; }
        public bool extmark4 { get; set; }
        public bool extmark5 { get; set; }
        public bool extmark6 { get; set; }
        public bool extmark7 { get; set; }
        public bool extmark8 { get; set; }
        public bool extmark9 { get; set; }
        public bool extmark10 { get; set; }
        public int rank { get; set; }
        public int imagetype { get; set; }
        public int recside { get; set; }
        public string imagefname1 { get; set; }
        public string imagefname2 { get; set; }
    }
    public class CardRecord
    {
        public string sync_id { get; set; }
        public string card_sync_id { get; set; }
        public string record_datetime1 { get; set; }
        public string record_datetime2 { get; set; }
        public string record_subject { get; set; }
        public string record_keyword { get; set; }
        public double record_keywordcolor { get; set; }
        public string record_memo { get; set; }

        /// <summary>
        /// Declaring the copying constructor below removes the implicit parameterless one, so this
        /// empty constructor keeps new CardRecord() working, along with any serializer that needs a
        /// parameterless constructor.
        /// </summary>
        public CardRecord()
        {
        }

        /// <summary>
        /// Copies a cloud card-detail record of CardSyncMethod.GetCardRecord.
        /// </summary>
        public CardRecord(SyncDataCardRecord syncData)
        {
            // Only the eight content fields are copied; revision, the flags, the owner, delete_ope
            // and the update time stay on the SyncDataCardRecord. A null syncData throws
            // NullReferenceException on this line.
            sync_id = syncData.sync_id;
            card_sync_id = syncData.card_sync_id;
            record_datetime1 = syncData.record_datetime1;
            record_datetime2 = syncData.record_datetime2;
            record_subject = syncData.record_subject;
            record_keyword = syncData.record_keyword;
            record_keywordcolor = syncData.record_keywordcolor;
            record_memo = syncData.record_memo;
        }
    }
}
