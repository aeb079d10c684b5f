using System.Runtime.Serialization.Json;
using System.IO;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// Bundles one synced card: sync state, card fields, extension fields and images.
    /// </summary>
    public class CardAll
    {
        public SyncDataCard SyncData { get; set; }
        public Card Card { get; set; }
        public CardExt CardExt { get; set; }

        public CardImage cardImage { get; set; }

        /// <summary>
        /// Only cardImage is created here. SyncData, Card and CardExt stay null until assigned.
        /// </summary>
        public CardAll()
        {
            cardImage = new CardImage();
        }
    }

    /// <summary>
    /// Each MemoryStream stays null until set. The degree values default to 0.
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
    /// Pairs a dated record with its sync state. Both members start null.
    /// </summary>
    public class CardRecordAll
    {
        public SyncDataCardRecord syncdata { get; set; }
        public CardRecord cardrecord { get; set; }
    }

    /// <summary>
    /// Sync state kept apart from the card content.
    /// </summary>
    public class SyncDataCard
    {
        public string sync_id { get; set; }
        /// <summary>
        /// Nullable here, so a card can have no revision. SyncDataCardRecord.revision cannot and
        /// defaults to 0.
        /// </summary>
        public double? revision { get; set; }
        public bool delete_flag { get; set; }
        public string modify_datetime { get; set; }
        public bool share_flag { get; set; }
        public bool correct_request { get; set; }
        public int correct_status { get; set; }
        public string owner_username { get; set; }
        /// <summary>
        /// Nullable, unlike correct_request, so an unset value stays distinct from false.
        /// </summary>
        public bool? user_correct { get; set; }
    }
    public class SyncDataCardRecord
    {
        public string sync_id { get; set; }
        public double revision { get; set; }
        public bool delete_flag { get; set; }
        public string modify_datetime { get; set; }
        public bool share_flag { get; set; }
        public string owner_username { get; set; }
    }

    /// <summary>
    /// Date-time values are kept as strings, and no format is enforced here.
    /// </summary>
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
        /// Both addresses may be null. Nothing here creates them.
        /// </summary>
        public Address address1 { get; set; }
        public Address address2 { get; set; }
        public bool have_image1 { get; set; }
        public bool have_image2 { get; set; }
    }

    /// <summary>
    /// The fields are independent flags and strings. No count or range is checked.
    /// </summary>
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
    /// <summary>
    /// Date-times are plain strings, so the order between record_datetime1 and record_datetime2 is
    /// not checked.
    /// </summary>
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
    }
}
