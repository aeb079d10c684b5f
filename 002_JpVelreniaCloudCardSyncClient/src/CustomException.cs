/*
 * Defines six exception types for the card sync client, each deriving directly from Exception and
 * adding nothing beyond the three usual constructors that pass the message and inner exception to
 * the base class. None of them shares a base other than Exception, so code that must handle all of
 * them has to catch each type by name or catch Exception itself.
 */
using System;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    public class ServerTimeOutException : Exception
    {
        public ServerTimeOutException() : base() { }
        public ServerTimeOutException(string message) : base(message) { }
        /// <summary>
        /// Keeps the causing exception as InnerException, so the original failure and its stack
        /// trace stay reachable when this one is rethrown.
        /// </summary>
        public ServerTimeOutException(string message, Exception inner) : base(message, inner) { }
    }

    public class UserAsyncException : Exception
    {
        public UserAsyncException() : base() { }
        public UserAsyncException(string message) : base(message) { }
        public UserAsyncException(string message, Exception inner) : base(message, inner) { }
    }

    public class EmptySyncInformationException : Exception
    {
        /// <summary>
        /// With no message given, Message falls back to the default text that Exception supplies.
        /// </summary>
        public EmptySyncInformationException() : base() { }

        public EmptySyncInformationException(string message) : base(message) { }
        public EmptySyncInformationException(string message, Exception inner) : base(message, inner) { }
    }

        public class ResponseStatusCodeException : Exception
    {
        public ResponseStatusCodeException() : base() { }

        public ResponseStatusCodeException(string message) : base(message) { }

        public ResponseStatusCodeException(string message, Exception inner) : base(message, inner) { }
    }
    public class CookieNotFoundException : Exception
    {
        public CookieNotFoundException() : base() { }

        public CookieNotFoundException(string message) : base(message) { }
        public CookieNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
    public class SessionTimeOutException : Exception
    {
        public SessionTimeOutException() : base() { }

        public SessionTimeOutException(string message) : base(message) { }
        public SessionTimeOutException(string message, Exception inner) : base(message, inner) { }
    }

}
