using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// Reply from the card cloud server. StatusCode is always set; each call fills only the
    /// members it reads from the reply, so the others stay null.
    /// </summary>
    public class Response
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Session cookies from login, passed on so later requests reuse the session.
        /// </summary>
        public CookieContainer Cookies { get; set; }
        public byte[] Image { get; set; }
        public Stream StreamJpg { get; set; }
        public UserStatus UserStatus { get; set; }
        public CardAll CardAll { get; set; }
        public SyncDataCard SyncDataCard { get; set; }
        public IEnumerable<SyncDataCard> SyncData { get; set; }
        public IEnumerable<SyncDataCardRecord> SyncDataCardRecord { get; set; }
    }
}
