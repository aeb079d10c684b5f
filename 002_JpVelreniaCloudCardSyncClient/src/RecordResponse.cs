/*
 * Mutable holder with no logic, grouping an HTTP status code, a cookie container, a content string
 * and card record values.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public class RecordResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public CookieContainer Cookies { get; set; }

        public CardRecord CardRecord { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Nothing links this list to the single record below, and each stays null until assigned.
        /// </summary>
        public List<SyncDataCardRecord> SyncDataCardRecordList { get; set; }
        public SyncDataCardRecord SyncDataCardRecord { get; set; }

    }
}
