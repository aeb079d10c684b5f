/*
 * Dialog that lists past tags with their last-use text, newest first, and returns the selected
 * names joined by commas in Result.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Azukeru
{
    #region 最近付けたタグから選択ダイアログ
    /// <summary>
    /// 過去に付けたタグを新しい順に並べ、選んだタグを返すダイアログです(複数選択可)
    /// </summary>
    public class SelectTagList : Form
    {
        /// <summary>
        /// 選んだタグ名を「,」でつないだ文字列です
        /// </summary>
        public string Result { get; private set; }

        public SelectTagList(TagList[] tags)
        {
            InitializeComponent();

            // 最近使ったものから並べる
            foreach (TagList tag in tags.OrderByDescending(t => t.useTime, StringComparer.Ordinal))
            {
                // Sorting uses an ordinal comparison of the useTime strings, so newest-first holds
                // only when that text sorts lexically, as a fixed-width year-first timestamp does.
                ListViewItem item = new ListViewItem(tag.tagName);
                item.SubItems.Add(tag.useTime);
                tagListView.Items.Add(item);
            }
        }

        #region okButton_Click
        private void okButton_Click(object sender, EventArgs e)
        {
            // Names follow the ListView's selection order, so selecting tags a and c gives "a,c";
            // with nothing selected, Result is an empty string and the dialog still returns OK.
            Result = string.Join(",", tagListView.SelectedItems.Cast<ListViewItem>().Select(item => item.Text));
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード
        private ListView tagListView;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.tagListView = new System.Windows.Forms.ListView();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tagListView
            // 
            this.tagListView.Columns.Add("タグ", 170);
            this.tagListView.Columns.Add("最終使用日時", 130);
            this.tagListView.FullRowSelect = true;
            this.tagListView.HideSelection = false;
            this.tagListView.Location = new System.Drawing.Point(12, 12);
            this.tagListView.MultiSelect = true;
            this.tagListView.Name = "tagListView";
            this.tagListView.Size = new System.Drawing.Size(320, 240);
            this.tagListView.TabIndex = 0;
            this.tagListView.View = System.Windows.Forms.View.Details;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(176, 262);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(257, 262);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "キャンセル";
            // 
            // SelectTagList
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 297);
            this.Controls.Add(this.tagListView);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectTagList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "最近付けたタグから選択";
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
