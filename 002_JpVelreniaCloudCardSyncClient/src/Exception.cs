/*
 * Defines the exception types the card sync client throws, so a caller can catch a specific
 * condition by its type instead of parsing message text. The conditions covered include limits,
 * missing files, image processing, versions, empty user or token data, mutex and login conflicts,
 * duplicate cards and skipping. Every type derives directly from System.Exception and adds no
 * fields or behaviour of its own. Eleven of them offer the usual parameterless, message and
 * message-plus-inner constructors. LoginConflictException, LoginFailedException and
 * UserLimitCountException take only a message.
 */
using System;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// 登録上限数を超えてしまったときのExceptionクラス
    /// </summary>
    public class UpperLimitException : Exception
    {
        /// <summary>
        /// With no arguments the base Exception supplies its own default Message, and
        /// InnerException stays null.
        /// </summary>
        public UpperLimitException()
        { }

        /// <summary>
        /// The text passed here is what a handler later reads from Message.
        /// </summary>
        public UpperLimitException(string message)
            : base(message)
        { }

        /// <summary>
        /// The message and the inner exception are passed to the base Exception.
        /// </summary>
        public UpperLimitException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 同期対象のDBファイルが存在しないときに発生するException
    /// </summary>
    public class DBFileNotFoundException : Exception
    {
        public DBFileNotFoundException()
        { }

        public DBFileNotFoundException(string message)
            : base(message)
        { }

        /// <summary>
        /// The message and the inner exception reach the base Exception.
        /// </summary>
        public DBFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }

        /// <summary>
        /// 画像ファイルが存在しないときに発生するException
        /// </summary>
    public class JpgFileNotFoundException : Exception
    {
        public JpgFileNotFoundException()
        { }

        public JpgFileNotFoundException(string message)
            : base(message)
        { }

        /// <summary>
        /// Use this form when wrapping a caught error, so the original exception and its stack
        /// trace stay reachable through InnerException.
        /// </summary>
        public JpgFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// TIFF画像ファイルが存在しないときに発生するException
    /// </summary>
    public class TiffFileNotFoundException : Exception
    {
        public TiffFileNotFoundException()
        { }

        public TiffFileNotFoundException(string message)
            : base(message)
        { }

        public TiffFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 二値化に失敗した時に発生するException
    /// </summary>
    public class BinarizationException : Exception
    {
        public BinarizationException()
        { }

        public BinarizationException(string message)
            : base(message)
        { }

        /// <summary>
        /// Wrapping keeps the underlying failure on InnerException, while a catch block written for
        /// BinarizationException still matches on this type alone.
        /// </summary>
        public BinarizationException(string message, Exception inner)
            : base(message, inner)
        { }
    }

        /// <summary>
        /// 新しいバージョンがあるときに発生するException
        /// </summary>
    public class NewVersionException : Exception
    {
        public NewVersionException()
        { }

        public NewVersionException(string message)
            : base(message)
        { }

        public NewVersionException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 名刺管理のユーザーが空だったときに発生するException
    /// </summary>
    public class EmptyUserException : Exception
    {
        public EmptyUserException()
        { }

        public EmptyUserException(string message)
            : base(message)
        { }

        public EmptyUserException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 名刺管理の同期トークンが空だったときに発生するException
    /// </summary>
    public class EmptySyncTokenException : Exception
    {
        public EmptySyncTokenException()
        { }

        public EmptySyncTokenException(string message)
            : base(message)
        { }

        public EmptySyncTokenException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// ミューテックスが競合したときに発生するException
    /// </summary>
    public class ConflictMutexException : Exception
    {
        public ConflictMutexException()
        { }

        public ConflictMutexException(string message)
            : base(message)
        { }

        public ConflictMutexException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 複数の検索結果のSyncIDが名刺管理テーブルに存在したときのException
    /// </summary>
    public class ExistSameCardException : Exception
    {
        public ExistSameCardException()
        { }

        public ExistSameCardException(string message)
            : base(message)
        { }

        public ExistSameCardException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// つぎの名刺画像へスキップするときに発生するException
    /// </summary>
    public class SkipException : Exception
    {
        /// <summary>
        /// Because SkipException is an ordinary Exception, one not caught by its own type is also
        /// caught by any catch (Exception) further up the stack.
        /// </summary>
        public SkipException()
        { }

        public SkipException(string message)
            : base(message)
        { }

        public SkipException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// 他の同期クライアントが同期中でログインできないときのException
    /// </summary>
    public class LoginConflictException : Exception
    {
        /// <summary>
        /// Only a message constructor exists, so every throw must supply text and none can attach
        /// an inner exception.
        /// </summary>
        public LoginConflictException(string message)
            : base(message)
        { }
    }

    /// <summary>
    /// ログインできないときのException
    /// </summary>
    public class LoginFailedException : Exception
    {
        /// <summary>
        /// Like LoginConflictException this has a single message constructor, so code that rethrows
        /// a caught error as this type cannot carry that error along.
        /// </summary>
        public LoginFailedException(string message)
            : base(message)
        { }
    }

    /// <summary>
    /// クラウド側で登録できるカード数を超えているときのException
    /// </summary>
    public class UserLimitCountException : Exception
    {
        /// <summary>
        /// This type is message-only as well and has no other fields, so any limit figures have to
        /// be formatted into the message text.
        /// </summary>
        public UserLimitCountException(string message)
            : base(message)
        { }
    }
}
