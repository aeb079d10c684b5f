/*
 * Appends time-stamped lines to a log file placed beside the given CSV, or in the executable's
 * folder when no CSV path is given. The stream is opened once in the constructor, and writes go
 * through a lock on the instance. Dispose closes the writer and sets it to null, so later AddLog
 * calls write nothing.
 */
namespace Azukeru
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// ログをファイルに書き出すクラスです
    /// </summary>
    /// <remarks>
    /// プロセスは Environment.Exit で終わることがあるため、1行ごとに書き出します。
    /// アップロードのワーカスレッドからも呼ばれるため、書き込みは排他します。
    /// </remarks>
    public class LogWriter : IDisposable
    {
        /// <summary>
        /// 書き込み先のストリームです
        /// </summary>
        private StreamWriter writer;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="csvPath">CSVファイルのパスです。ログはこのCSVと同じフォルダに書き出します</param>
        /// <param name="fileName">ログファイル名です</param>
        public LogWriter(string csvPath, string fileName)
        {
            // CSVの指定がなければ実行ファイルのフォルダに書き出す
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            if (!string.IsNullOrEmpty(csvPath))
            {
                // A relative CSV path is first resolved against the current directory, so the log
                // lands in the CSV's actual folder.
                folder = Path.GetDirectoryName(Path.GetFullPath(csvPath));
            }

            // Append creates the file if it is absent and keeps earlier runs' lines;
            // FileShare.ReadWrite lets other processes open the file while this one holds it.
            FileStream stream = new FileStream(Path.Combine(folder, fileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            this.writer = new StreamWriter(stream, new UTF8Encoding(false));
            this.writer.AutoFlush = true;
        }

        /// <summary>
        /// 日時を付けて1行書き出します
        /// </summary>
        /// <param name="message">ログの内容です</param>
        public void AddLog(string message)
        {
            lock (this)
            {
                if (this.writer != null)
                {
                    this.writer.WriteLine("{0:yyyy/MM/dd HH:mm:ss.fff} {1}", DateTime.Now, message);
                }
            }
        }

        /// <summary>
        /// ログファイルを閉じます
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (this.writer != null)
                {
                    this.writer.Dispose();
                    this.writer = null;
                }
            }
        }
    }
}
