using System;
using System.IO;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// Appends error text, with the time, to CardSyncClient.log beside the program. It is called
    /// from catch blocks, so a log that cannot be written is skipped rather than thrown over the
    /// error being handled.
    /// </summary>
    public static class Log
    {
        public static void Save(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CardSyncClient.log"),
                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
