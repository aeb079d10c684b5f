/*
 * Entry form of the sync client: it builds a SyncClient from the database path and optional
 * password, and when first shown runs one sync pass. The pass opens the connection, logs in for
 * cookies, and syncs using the two bars and labels as progress targets. It then logs out if login
 * succeeded and closes the connection. Any exception's message replaces the success text and is
 * shown in a warning box. The form then hides, awaits the tray notification and closes, which ends
 * the application.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace Jp.Velrenia.Cloud.CardSyncClient
{
    /// <summary>
    /// 同期クライアントのメイン画面。起動すると同期を1回行い、結果をタスクトレイに通知して閉じる
    /// </summary>
    public class FrmMain : Form
    {
        /// <summary>
        /// 起動引数: カードデータベースのパス [データベースのパスワード]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain(args[0], args.Length > 1 ? args[1] : ""));
        }

        private SyncClient syncClient;

        public FrmMain(string dbPath, string dbPass)
        {
            InitializeComponent();

            syncClient = new SyncClient(dbPath, dbPass);
        }

        /// <summary>
        /// ログインして同期し、ログアウトする
        /// </summary>
        private async void FrmMain_Shown(object sender, EventArgs e)
        {
            string message = "同期が完了しました。";
            CookieContainer cookies = null;

            try
            {
                syncClient.con.Open();
                cookies = await syncClient.ReconnectAsyncClient();
                await syncClient.AsyncClient(cookies, progressBar1, progressBar2, label1, label2);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // cookies stays null when the failure happened before or inside the login call, so
            // logout is attempted only after a successful login.
            if (cookies != null)
            {
                CardSyncMethod.LogoutGetAsync(cookies);
            }
            syncClient.con.Close();

            Hide();
            await new TaskTrayNotifier(message).ShowTaskTrayIcon();
            Close();
        }

        /// <summary>
        /// キャンセル: アップロードの件数確認を打ち切る
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Disabling the button makes this a one-time request.
            syncClient._cancelRequested = true;
            cancelButton.Enabled = false;
        }

        #region Windows フォーム デザイナで生成されたコード
        private ProgressBar progressBar1;
        private ProgressBar progressBar2;
        private Label label1;
        private Label label2;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(360, 16);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 26);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(360, 20);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.Location = new System.Drawing.Point(12, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(360, 16);
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(12, 72);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(360, 20);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(297, 104);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // FrmMain
            // 
            this.ClientSize = new System.Drawing.Size(384, 139);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar2);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "同期";
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
