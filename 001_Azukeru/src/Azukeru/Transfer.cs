/*
 * Modal progress dialog that runs a caller-supplied DoWork handler on a BackgroundWorker and
 * closes itself with a DialogResult matching how the work ended. The worker starts only after the
 * form is shown and receives the files and tags in an ArrayList. Its progress reports update the
 * bar and label, and the cancel button can stop it cooperatively. The user cannot close the dialog
 * while the worker is busy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Azukeru
{
    #region 転送ダイアログ
    /// <summary>
    /// 渡された処理をバックグラウンドで実行し、進捗を表示するダイアログです
    /// </summary>
    /// <remarks>
    /// 処理には new ArrayList { files, tags } を渡します。
    /// 完了で OK、キャンセルで Cancel、処理中の例外で Abort を返します。
    /// </remarks>
    public class Transfer : Form
    {
        private BackgroundWorker backgroundWorker;
        private string[] files;
        private string[] tags;

        /// <summary>
        /// 処理の結果です(DialogResult.OK のとき)
        /// </summary>
        public object Result { get; private set; }

        /// <summary>
        /// 処理中に起きた例外です(DialogResult.Abort のとき)
        /// </summary>
        public Exception Error { get; private set; }

        public Transfer(DoWorkEventHandler doWork, string[] files, string[] tags)
        {
            InitializeComponent();

            this.files = files;
            this.tags = tags;

            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += doWork;
            backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        }

        #region Transfer_Shown
        private void Transfer_Shown(object sender, EventArgs e)
        {
            // [0] ファイル、[1] タグの順で渡す
            backgroundWorker.RunWorkerAsync(new ArrayList { files, tags });
        }
        #endregion

        #region backgroundWorker_ProgressChanged
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Raised on the UI thread; the percentage must stay within the bar's 0 to 100 range,
            // and UserState must be a string or null.
            progressBar.Value = e.ProgressPercentage;
            // 何件中何番目か + アップロードファイル名
            progressLabel.Text = (string)e.UserState;
        }
        #endregion

        #region backgroundWorker_RunWorkerCompleted
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading e.Result throws when an exception occurred or
            // the work was cancelled.
            if (e.Error != null)
            {
                Error = e.Error;
                this.DialogResult = DialogResult.Abort;
            }
            else if (e.Cancelled)
            {
                // Cancelled is true only when the DoWork handler set e.Cancel after seeing
                // CancellationPending.
                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                Result = e.Result;
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region cancelButton_Click
        /// <summary>
        /// キャンセル(送信中のファイルが終わってから止まる)
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // CancelAsync only raises CancellationPending, so the work stops only when the handler
            // checks it; disabling the button makes this a one-time request.
            backgroundWorker.CancelAsync();
            cancelButton.Enabled = false;
            progressLabel.Text = "キャンセルしています...";
        }
        #endregion

        #region Transfer_FormClosing
        /// <summary>
        /// 処理中は閉じない
        /// </summary>
        private void Transfer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // By the time RunWorkerCompleted sets DialogResult the worker is no longer busy, so
            // that close goes through, while closes attempted during the work are refused.
            if (backgroundWorker.IsBusy)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        private ProgressBar progressBar;
        private Label progressLabel;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 23);
            this.progressBar.TabIndex = 0;
            // 
            // progressLabel
            // 
            this.progressLabel.AutoEllipsis = true;
            this.progressLabel.Location = new System.Drawing.Point(12, 44);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(360, 16);
            this.progressLabel.Text = "転送しています...";
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(297, 66);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Transfer
            // 
            this.ClientSize = new System.Drawing.Size(384, 101);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Transfer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "転送中";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Transfer_FormClosing);
            this.Shown += new System.EventHandler(this.Transfer_Shown);
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
