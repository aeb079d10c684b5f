namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// The XML of an M_CARD_INFO CARDINFOBLOB, with the members AddImage reads and writes.
    /// </summary>
    public class CARDINFO
    {
        public CARD CARD { get; set; }
        public OPTION OPTION { get; set; }
        public OPTION2 OPTION2 { get; set; }
    }

    public class CARD
    {
        public int SIZE { get; set; }
        public int FRONTSIZE { get; set; }
        /// <summary>
        /// Only tested for presence, so its content is kept as read (text or elements).
        /// </summary>
        public object FRONTIMAGE { get; set; }
    }

    /// <summary>
    /// Header of an extra image stored after the card (OPTION and OPTION2 share the layout).
    /// </summary>
    public class OPTION
    {
        public string IDENTIFY { get; set; }
        public string FILENAME { get; set; }
        public string FORMAT { get; set; }
        public long VERSION { get; set; }
        public long PADDING { get; set; }
        public long RECORDOFFSET1 { get; set; }
        public long RECORDSIZE1 { get; set; }
        public long RECORDOFFSET2 { get; set; }
        public long RECORDSIZE2 { get; set; }
    }

    public class OPTION2 : OPTION
    {
    }

    /// <summary>
    /// The XML of one side's image (root element CARDIMAGE).
    /// </summary>
    public class CARDIMAGE
    {
        public string BMP { get; set; }
    }
}
