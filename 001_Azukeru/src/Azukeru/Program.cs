/*
 * Application entry point: enables visual styles and runs the Main form on an STA thread until
 * that form closes.
 */
using System;
using System.Windows.Forms;

namespace Azukeru
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。起動引数は Main_Load が読みます
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
