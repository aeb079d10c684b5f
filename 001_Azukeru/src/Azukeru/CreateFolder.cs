/*
 * Modal dialog that creates a folder on the server under the folder its owner form is currently
 * showing. The OK button stays disabled while the name is blank. On click it checks login through
 * the owner, points the upload client's target ID at the top of the owner's folder-ID stack, and
 * sends the trimmed name. Only success sets DialogResult.OK and closes the dialog; a failure shows
 * a message and leaves the dialog open for another try.
 */
using System;
using System.Windows.Forms;

namespace Azukeru
{
    #region 新規フォルダ作成ダイアログ
    /// <summary>
    /// 表示中のフォルダの下にフォルダを作成するダイアログです。Owner は Main です
    /// </summary>
    public class CreateFolder : Form
    {
        public CreateFolder()
        {
            InitializeComponent();
        }

        #region folderNameTextBox_TextChanged
        /// <summary>
        /// フォルダ名が空の間は作成できない
        /// </summary>
        private void folderNameTextBox_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = folderNameTextBox.Text.Trim() != "";
        }
        #endregion

        #region okButton_Click
        /// <summary>
        /// サーバにフォルダを作成し、成功したときだけ OK で閉じる
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // The dialog must be shown with a Main instance as Owner, or this cast fails.
            Main main = (Main)Owner;

            // ログインチェック
            if (main.Authenticate() != StateList.SUCCESS)
            {
                return;
            }

            // 作成先は表示中のフォルダ
            UploadClient uploadClient = main.GetInstance_UploadClient();
            uploadClient.GetInstance_HttpRequestResponse().HTTP_FILE_ID = main.stackFileID.Peek();

            int ret = uploadClient.CreateFolder(folderNameTextBox.Text.Trim());
            if (ret != StateList.SUCCESS)
            {
                new MessageOutput().Message(ret, PhaseList.CREATE_FOLDER);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        private Label folderNameLabel;
        private TextBox folderNameTextBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.folderNameLabel = new System.Windows.Forms.Label();
            this.folderNameTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // folderNameLabel
            // 
            this.folderNameLabel.AutoSize = true;
            this.folderNameLabel.Location = new System.Drawing.Point(12, 15);
            this.folderNameLabel.Name = "folderNameLabel";
            this.folderNameLabel.Text = "フォルダ名";
            // 
            // folderNameTextBox
            // 
            this.folderNameTextBox.Location = new System.Drawing.Point(12, 33);
            this.folderNameTextBox.Name = "folderNameTextBox";
            this.folderNameTextBox.Size = new System.Drawing.Size(300, 19);
            this.folderNameTextBox.TabIndex = 0;
            this.folderNameTextBox.TextChanged += new System.EventHandler(this.folderNameTextBox_TextChanged);
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(156, 66);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "作成";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(237, 66);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "キャンセル";
            // 
            // CreateFolder
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 101);
            this.Controls.Add(this.folderNameLabel);
            this.Controls.Add(this.folderNameTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateFolder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新規フォルダ作成";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
