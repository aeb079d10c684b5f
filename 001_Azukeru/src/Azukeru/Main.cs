/*
 * Shows the upload window that a command line opens. It reads a CSV path, credentials, a screen
 * point and a service number, logs in through UploadClient, enters the folder named マイフォルダ and
 * then a default folder (creating that folder when it is missing), and lets the user browse
 * folders, pick tags and upload the files listed in the CSV. Folder navigation is kept in three
 * parallel stacks of ID, name and path, and the top of the stacks is the folder being shown. Each
 * move fetches a listing with GetFolderList before GetFolderInfo parses it, and then the list
 * view, the thumbnails and the breadcrumb labels are rebuilt from it. Most handlers call
 * Authenticate first, and status codes pass through the shared ret field.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Linq;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One folder from a listing response, built by GetFolderInfo; thumbURL holds the server URL from
/// UriList joined to the relative thumb_url text, so it can be downloaded as it is.
/// </summary>
public struct FolderList
{
    public string fileID;
    public string filePath;
    public string folderName;
    public string thumbURL;
}

/// <summary>
/// Same shape as FolderList but with no folder name; GetFileInfo fills one of these for each folder
/// and file entry of a listing.
/// </summary>
public struct FileList
{
    public string fileID;
    public string filePath;
    public string thumbURL;
}

/// <summary>
/// A tag and its use time, both kept as the raw text of the tag list response; GetTagInfo fills an
/// array of these for the SelectTagList dialog.
/// </summary>
public struct TagList
{
    public string tagName;
    public string useTime;
}

namespace Azukeru
{
    #region メインフォーム
    public class Main : Form
    {
        #region メンバ変数
        /// <summary>
        /// Sorter for folderListView; its Column is set from the clicked column just before each
        /// Sort call.
        /// </summary>
        ListViewItemComparer folderListViewItemSorter;
        ListViewItemComparer uploadFileListViewItemSorter;

        /// <summary>
        /// Clickable breadcrumb labels, one for each folder on the stack except the current one,
        /// rebuilt by RefreshLinkLabel; they stay null until the stack first holds two names.
        /// </summary>
        LinkLabel[] linkLabel;
        /// <summary>
        /// Breadcrumb for the current folder; it is a plain Label, so the current folder cannot be
        /// clicked.
        /// </summary>
        Label currentLinkLabel;
        /// <summary>
        /// Separators drawn after each link label, one fewer than the number of breadcrumb names,
        /// showing "&gt;" or "&gt;... &gt;".
        /// </summary>
        Label[] linkSymbolLabel;

        /// <summary>
        /// Created in Main_Load once the service flag is known; every server call of this form goes
        /// through it, and it keeps the last folder and tag list response bodies that the parsers
        /// read.
        /// </summary>
        UploadClient uploadClient;          //!< アップロード
        MessageOutput messageOutput;        //!< メッセージ表示
        /// <summary>
        /// Taken from uploadClient, so it shares the client's request state such as HTTP_FILE_ID.
        /// </summary>
        HttpRequestResponse requestResponse;//!< HTTPリクエスト、レスポンス
        /// <summary>
        /// Taken from uploadClient as well, so SetUsage reads the values that the client's GetUsage
        /// stored.
        /// </summary>
        UsageInfo usageInfo;                //!< 使用状況
        ConvertCSV convertCSV;              //!< CSVデータ
        SplitTag splitTag;                  //!< タグ

        ColumnHeader columnHeader;

        /// <summary>
        /// The three stacks are pushed and popped together, so entry k of each describes the same
        /// folder. The top entry is the folder whose contents are listed and the folder uploads go
        /// to; backButton is shown only while the stacks hold more than one entry.
        /// </summary>
        public Stack<string> stackFileID;       //!< ファイルID
        public Stack<string> stackFileName;     //!< ファイル名(ラベル用)
        public Stack<string> stackFilePath;     //!< ファイルパス

        /// <summary>
        /// Replaced by every GetFolderInfo call; entry i matches image i of folderImageList and the
        /// ImageIndex of the list item built from it.
        /// </summary>
        List<FolderList> folderArrayList;   //!< ファイルリスト
        FolderList folderList;              //!< ファイルリスト

        List<FileList> fileArrayList;       //!< ファイルリスト
        FileList fileList;                  //!< ファイルリスト

        ArrayList fileIDArray;

        /// <summary>
        /// Filled by GetTagInfo from the last tag list response and handed to SelectTagList.
        /// </summary>
        TagList[] tagList;                  //!< タグリスト

        UriList uriList;                    //!< URI

        LogWriter logWriter;                //!< ログ

        /// <summary>
        /// Set by /c; it also decides where UploadClient and LogWriter write their logs.
        /// </summary>
        string csvPath;                     //!< CSVファイルのパス
        /// <summary>
        /// Paths read from the CSV. After an upload, Transfer_DoWork blanks the entries already
        /// sent and transferButton_Click removes the blanks, so the list then shows only files that
        /// were not sent.
        /// </summary>
        string[] uploadFiles;               //!< アップロードファイル
        /// <summary>
        /// Kept so that Authenticate and transferButton_Click can log in again with the same
        /// credentials.
        /// </summary>
        string id;                          //!< ID
        string password;                    //!< パスワード
        /// <summary>
        /// Set by /a; the process then exits right after a successful login, returning that status
        /// as its exit code.
        /// </summary>
        bool authentication;                //!< 認証フラグ
        /// <summary>
        /// Zero unless /s is given; it is passed to UriList and UploadClient when they are created.
        /// </summary>
        int serviceFlag;                    //!< サービスフラグ
        /// <summary>
        /// Status code of the last server call, StateList.SUCCESS on success; handlers,
        /// Authenticate and the upload worker all write it, so it is read right after the call that
        /// set it.
        /// </summary>
        int ret;                            //!< 戻り値
        #endregion

        #region GetInstance_UploadClient
        /// <summary>
        /// アップロードプロセスを取得
        /// </summary>
        /// <returns>アップロードプロセス</returns>
        /*********************************
        //!< \name GetInstance_UploadClient
        //!< \brief	アップロードプロセスを取得する
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        public UploadClient GetInstance_UploadClient()
        {
            // Returns the client created in Main_Load; before the form has loaded this is still
            // null.
            return uploadClient;
        }
        #endregion

        #region コンストラクタ
        public Main()
        {
            convertCSV = new ConvertCSV();
            splitTag = new SplitTag();
            messageOutput = new MessageOutput();

            stackFileID = new Stack<string>();
            stackFileName = new Stack<string>();
            stackFilePath = new Stack<string>();

            // InitializeComponent must run before the two list view setups, because they configure
            // controls it creates.
            InitializeComponent();
            InitializeFolderListView();
            InitializeUploadFileListView();

            // The stacks are still empty here, so the back button starts hidden; navigation shows
            // it later, once a second folder is pushed.
            if (stackFileID.Count <= 1)
            {
                backButton.Visible = false;
            }
        }
        #endregion

        #region Main_Load
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name Main_Load
        //!< \brief	初期化処理
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void Main_Load(object sender, EventArgs e)
        {
            // GetCommandLineArgs puts the program path at index 0, so options start at index 1,
            // and a length of 1 means no options at all; that ends the process with
            // INVALID_COMMAND_PARAM.
            string[] args = Environment.GetCommandLineArgs();
            if(args.Length <= 1)
            {
                Environment.Exit(StateList.INVALID_COMMAND_PARAM);
            }
            // Each option that takes a value reads args[i + 1] and then skips it with i++; /a
            // takes no value, and unknown tokens are passed over. Example: "/i user /p pass /a"
            // sets id, password and authentication in three passes.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "/c")
                {
                    csvPath = args[i + 1];
                    // The CSV is read as soon as /c is met, so uploadFiles is already filled when
                    // the loop ends.
                    uploadFiles = convertCSV.GetFilePathFromCSV(csvPath);
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/i")
                {
                    id = args[i + 1];
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/p")
                {
                    password = args[i + 1];
                    // Echoes the option but prints asterisks in place of the password value.
                    Console.WriteLine("{0}: {1}", args[i], "********");
                    i++;
                }
                else if (args[i] == "/x")
                {
                    int x = int.Parse(args[i + 1]);
                    // Places the form so that its center lies at x. The width is fixed at 800 by
                    // the minimum and maximum sizes, so x = 1000 gives Left = 600; /y works the
                    // same way with the 600 height, so y = 500 gives Top = 200.
                    this.Left = x - (this.Width / 2);
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/y")
                {
                    int y = int.Parse(args[i + 1]);
                    this.Top = y - (this.Height / 2);
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/a")
                {
                    authentication = true;
                    Console.WriteLine("{0}: {1}", args[i], authentication);
                }
                else if (args[i] == "/s")
                {
                    serviceFlag = int.Parse(args[i + 1]);
                    Console.WriteLine("{0}: {1}", args[i], serviceFlag);
                    i++;
                }
            }

            // Built only after the loop so that the /s value reaches both objects; without /s both
            // get 0.
            uriList = new UriList(serviceFlag);
            uploadClient = new UploadClient(serviceFlag);

            requestResponse = uploadClient.GetInstance_HttpRequestResponse();
            usageInfo = uploadClient.GetInstance_UsageInfo();

            // The client logs next to the CSV path, and the form's own LogWriter writes
            // clientLog.txt there.
            uploadClient.SetLogPath(csvPath);
            logWriter = new LogWriter(csvPath, "clientLog.txt");

            // ログイン
            ret = uploadClient.Login(id, password);
            // A failed login shows a message and exits with the failure code, so the form never
            // appears.
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.LOGIN);
                Environment.Exit(ret);
            }
            // With /a the run only checks the credentials; the login above succeeded, so this
            // exits with SUCCESS.
            if (authentication)
            {
                Environment.Exit(ret);
            }
            // 使用容量取得
            uploadClient.GetUsage();
            // SetUsage reads what GetUsage stored in usageInfo; GetUsage's own status is not
            // checked.
            SetUsage();

            // ルートフォルダを取得
            ret = uploadClient.GetFolderList(true, null, "folder");
            // The first listing is the root, fetched with true and no ID; if it fails the method
            // returns and the form stays without folders instead of exiting.
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                return;
            }
            // Parses the root listing. The root itself is never pushed, so the stacks stay empty
            // until a folder is entered.
            folderArrayList = GetFolderInfo();

            // マイフォルダを選択
            string rootFolderID = null;
            // Enters マイフォルダ when it is present: GetSpecifiedFolder fetches its listing and pushes
            // it as the first stack entry, rootFolderID receives its ID for the relisting below,
            // and the re-parse loads its subfolders.
            if (GetSpecifiedFolder("マイフォルダ", ref rootFolderID))
            {
                folderArrayList = GetFolderInfo();
            }

            // 既定フォルダを選択
            string defaultFolderID = null;
            // Then enters the default folder inside it, which makes it the second stack entry, so
            // uploads go there and the back button appears.
            if (GetSpecifiedFolder(UriList.defaultFolderName, ref defaultFolderID))
            {
                folderArrayList = GetFolderInfo();
            }
            else
            {
                // 既定フォルダがない場合は作る
                uploadClient.GetInstance_HttpRequestResponse().HTTP_FILE_ID = stackFileID.Peek();
                // CreateFolder creates the folder inside the one whose ID is in HTTP_FILE_ID,
                // which here is the top of the stack, マイフォルダ when it was found. A failure is
                // reported but the steps go on.
                ret = uploadClient.CreateFolder(UriList.defaultFolderName);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.CREATE_FOLDER);
                }

                // Relists マイフォルダ by the ID captured earlier so the new folder is included, and
                // then the second GetSpecifiedFolder call enters it.
                ret = uploadClient.GetFolderList(false, rootFolderID, "folder");
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                }
                folderArrayList = GetFolderInfo();
                GetSpecifiedFolder(UriList.defaultFolderName, ref defaultFolderID);
            }

            // With the stacks settled, the three views are drawn from the current listing, the CSV
            // paths and the stack names.
            RefreshFolderListView();
            RefreshUploadFileListView();
            RefreshLinkLabel();
        }
        #endregion

        #region フォルダリストViewの初期設定
        /// <summary>
        /// フォルダリストViewの初期設定
        /// </summary>
        /*********************************
        //!< \name InitializeFolderListView
        //!< \brief	フォルダリストViewの初期設定
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void InitializeFolderListView()
        {
            //詳細表示に設定
            folderListView.View = View.Details;
            //ソート
            folderListView.Sorting = SortOrder.Ascending;
            //各行の選択
            folderListView.FullRowSelect = true;
            //グリッド線
            folderListView.GridLines = false;
            //ドラッグアンドドロップ
            folderListView.AllowDrop = false;
            //カラムヘッダの作成
            columnHeader = new ColumnHeader();
            columnHeader.Text = "フォルダ名";
            // The single column spans the view width less 22 pixels, which is 431 − 22 = 409 with
            // the designer size.
            columnHeader.Width = folderListView.Size.Width - 22;
            ColumnHeader[] colHeaderRegValue = { columnHeader };

            folderListView.Columns.AddRange(colHeaderRegValue);

            //クラス化したListViewの並び替えを指定
            folderListViewItemSorter = new ListViewItemComparer();
            //カスタマイズが容易になるように指定列の情報を入れられる配列を作っておく
            folderListViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[1];

            // From here the list view orders its items through this comparer.
            folderListView.ListViewItemSorter = folderListViewItemSorter;
        }
        #endregion

        #region アップロードファイルリストViewの初期設定
        /// <summary>
        /// アップロードファイルリストViewの初期設定
        /// </summary>
        /*********************************
        //!< \name InitializeUploadFileListView
        //!< \brief	アップロードファイルリストViewの初期設定
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void InitializeUploadFileListView()
        {
            //詳細表示に設定
            uploadFileListView.View = View.Details;
            //ソート
            uploadFileListView.Sorting = SortOrder.Ascending;
            //各行の選択
            uploadFileListView.FullRowSelect = true;
            //グリッド線
            uploadFileListView.GridLines = true;
            //ドラッグアンドドロップ
            uploadFileListView.AllowDrop = false;
            //カラムヘッダの作成
            columnHeader = new ColumnHeader();
            columnHeader.Text = "ファイル名";
            // Width here is the view width less 4 pixels, 281 − 4 = 277 with the designer size.
            columnHeader.Width = uploadFileListView.Size.Width - 4;
            ColumnHeader[] colHeaderRegValue = { columnHeader };

            uploadFileListView.Columns.AddRange(colHeaderRegValue);

            //クラス化したListViewの並び替えを指定
            uploadFileListViewItemSorter = new ListViewItemComparer();
            //カスタマイズが容易になるように指定列の情報を入れられる配列を作っておく
            uploadFileListViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[1];

            // Same sorter setup as the folder list, with its own comparer instance.
            uploadFileListView.ListViewItemSorter = uploadFileListViewItemSorter;
        }
        #endregion

        #region フォルダリストViewの更新
        /// <summary>
        /// フォルダリストViewの更新
        /// </summary>
        /*********************************
        //!< \name RefreshFolderListView
        //!< \brief	フォルダリストViewの更新
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void RefreshFolderListView()
        {
            // 描画停止
            folderListView.BeginUpdate();
            // アイテムの内容更新
            folderArrayList = GetFolderInfo();
            // フォルダ画像も更新
            SetFolderImageList();

            // GetFolderInfo re-parses the last listing response, so GetFolderList must have run
            // first. SetFolderImageList then builds one thumbnail per entry in the same order,
            // which is why ImageIndex = i ties each item to its picture.
            ListViewItem[] lvi = new ListViewItem[folderArrayList.Count];

            for (int i = 0; i < folderArrayList.Count; i++)
            {
                lvi[i] = new ListViewItem(folderArrayList[i].folderName);
                lvi[i].ImageIndex = i;
            }

            // Items are cleared and added in one batch inside BeginUpdate and EndUpdate, so the
            // view redraws once; ascending sorting then reorders them, and each item keeps its own
            // image index.
            folderListView.Items.Clear();
            folderListView.Items.AddRange(lvi);

            // 描画再開
            folderListView.EndUpdate();
        }
        #endregion

        #region アップロードファイルリストViewの更新
        /// <summary>
        /// アップロードファイルリストViewの更新
        /// </summary>
        /*********************************
        //!< \name RefreshUploadFileListView
        //!< \brief	アップロードファイルリストViewの更新
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void RefreshUploadFileListView()
        {
            // 描画停止
            uploadFileListView.BeginUpdate();

            // Both image lists point at uploadFileImageList; in Details view the row height
            // follows the small image height, so its 1×25 size gives rows 25 pixels high.
            uploadFileListView.StateImageList =
            uploadFileListView.SmallImageList = uploadFileImageList;

            // One row for each entry of uploadFiles, showing only the file name part of the path;
            // an empty array gives an empty list.
            ListViewItem[] lvi = new ListViewItem[uploadFiles.Length];

            for (int i = 0; i < uploadFiles.Length; i++)
            {
                lvi[i] = new ListViewItem(Path.GetFileName(uploadFiles[i]));
                lvi[i].ImageIndex = i;
            }

            uploadFileListView.Items.Clear();
            uploadFileListView.Items.AddRange(lvi);
            // 描画再開
            uploadFileListView.EndUpdate();
        }
        #endregion

        #region フォルダ画像をリストビューに反映
        /// <summary>
        /// フォルダ画像をリストビューに反映
        /// </summary>
        /*********************************
        //!< \name SetFolderImageList
        //!< \brief	フォルダ画像をリストビューに反映
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void SetFolderImageList()
        {
            // キャッシュの開放
            if (folderImageList != null) { folderImageList.Dispose(); }
            // The old list is disposed and replaced on every refresh, so thumbnails of the
            // previous folder are released.
            folderImageList = null;

            // 再生成
            folderImageList = new ImageList();

            var imagesize = new Size();
            imagesize.Width = 48;
            imagesize.Height = 48;
            // Thumbnails are shown at 48×48, in place of the 16×16 size set in the designer.
            folderImageList.ImageSize = imagesize;

            Image[] image = new Image[folderArrayList.Count];

            // One WebClient downloads every thumbnail in turn on the calling thread, so the redraw
            // waits for one request per folder.
            WebClient wc = new WebClient();
            MemoryStream ms = null;

            for (int i = 0; i < folderArrayList.Count; i++)
            {
                ms = new MemoryStream(wc.DownloadData(folderArrayList[i].thumbURL));
                // The image list draws its images after ms is disposed, so it gets a copy that no
                // longer reads the stream.
                using (Image thumb = Image.FromStream(ms))
                {
                    image[i] = new Bitmap(thumb);
                }
                // Images are added in folderArrayList order, so image i belongs to folder i.
                folderImageList.Images.Add(image[i]);
                ms.Dispose();
            }

            wc.Dispose();

            // Attaches the new list to the view; the list the view held before was disposed at the
            // start of this method.
            folderListView.SmallImageList = folderImageList;
        }
        #endregion

        #region アップロード先パスラベルを更新
        /// <summary>
        /// アップロード先パスラベルを更新
        /// </summary>
        /*********************************
        //!< \name RefreshLinkLabel
        //!< \brief	アップロード先パスラベルを更新
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void RefreshLinkLabel()
        {
            // 再生成
            if (currentLinkLabel != null)
            {
                // Labels from the previous call are taken out of groupBox2 before the new ones are
                // made.
                this.groupBox2.Controls.Remove(currentLinkLabel);
            }

            if (linkLabel != null)
            {
                for (int i = 0; i < linkLabel.Length; i++)
                {
                    this.groupBox2.Controls.Remove(linkLabel[i]);
                }
            }

            if (linkSymbolLabel != null)
            {
                for (int i = 0; i < linkSymbolLabel.Length; i++)
                {
                    this.groupBox2.Controls.Remove(linkSymbolLabel[i]);
                }
            }

            // A Stack enumerates from the top, so Reverse gives the path from the first pushed
            // folder down to the current one; pushes A, B, C give [A, B, C].
            string[] stackFileNameArray = stackFileName.Reverse().ToArray();
            bool newLineFlag = false;

            currentLinkLabel = new Label();
            // The arrays are sized one less than the path, because every name but the last becomes
            // a LinkLabel followed by a separator. With one name only currentLinkLabel is built;
            // with none, an empty Label is added.
            if (stackFileNameArray.Length > 1)
            {
                linkLabel = new LinkLabel[stackFileNameArray.Length - 1];
                linkSymbolLabel = new Label[stackFileNameArray.Length - 1];
            }

            for (int j = 0; j < stackFileNameArray.Length; j++)
            {
                // Every name except the last becomes a clickable link; the last one, the current
                // folder, becomes currentLinkLabel.
                if (j < stackFileNameArray.Length - 1)
                {
                    linkLabel[j] = new LinkLabel();
                    linkLabel[j].TabIndex = 3;
                    linkLabel[j].AutoEllipsis = true;
                    linkLabel[j].AutoSize = false;
                    linkLabel[j].Text = stackFileNameArray[j];
                }
                else if (j == stackFileNameArray.Length - 1)
                {
                    currentLinkLabel = new Label();
                    currentLinkLabel.TabIndex = 3;
                    currentLinkLabel.AutoEllipsis = true;
                    currentLinkLabel.AutoSize = false;
                    currentLinkLabel.Text = stackFileNameArray[j];
                }

                if (j < stackFileNameArray.Length - 1)
                {
                    if (j == 0)
                    {
                        // The first breadcrumb starts at (10, 20) inside groupBox2.
                        linkLabel[j].Location = new Point(10, 20);
                    }
                    else if (j > 0)
                    {
                        newLineFlag = false;

                        // The next label goes to the right of the previous one plus a 9-pixel gap
                        // while that start stays left of the group box width minus 60, which is
                        // 460 − 60 = 400. Example: a previous label at X 10 with width 80 puts the
                        // next one at X 99 on the same row.
                        if (linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9 < this.groupBox2.Size.Width - 60)
                        {
                            linkLabel[j].Location = new Point(linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9, linkLabel[j - 1].Location.Y);
                        }
                        else if (linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9 > this.groupBox2.Size.Width - 60)
                        {
                            // Past that limit the label wraps to a row at Y 40 and then Y 60. On
                            // the third row the previous link is emptied and shrunk to zero, and
                            // the new label takes its place, so middle folders collapse;
                            // newLineFlag tells the separator code to show ">... >".
                            if (linkLabel[j - 1].Location.Y == 20)
                            {
                                linkLabel[j].Location = new Point(10, 40);
                            }
                            else if (linkLabel[j - 1].Location.Y == 40)
                            {
                                linkLabel[j].Location = new Point(10, 60);
                            }
                            else if (linkLabel[j - 1].Location.Y == 60)
                            {
                                linkLabel[j - 1].Text = "";
                                linkLabel[j - 1].Size = new System.Drawing.Size(0, 0);
                                linkLabel[j].Location = linkLabel[j - 1].Location;
                                newLineFlag = true;
                            }
                        }
                    }

                    // Width is capped so the label ends 30 pixels inside the group box's right
                    // edge, and AutoEllipsis shortens text that does not fit. Example: at X 10 the
                    // cap is 460 − 10 − 30 = 420, so a preferred width of 500 becomes 420.
                    if (linkLabel[j].PreferredWidth > (this.groupBox2.Size.Width - linkLabel[j].Location.X - 30))
                    {
                        linkLabel[j].Size = new System.Drawing.Size((this.groupBox2.Size.Width - linkLabel[j].Location.X - 30), 12);
                    }
                    else
                    {
                        linkLabel[j].Size = new System.Drawing.Size(linkLabel[j].PreferredWidth, 12);
                    }
                    // Each link uses linkLabel_LinkClicked, which finds its target folder by the
                    // label's text.
                    linkLabel[j].LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
                }
                else if (j == stackFileNameArray.Length - 1)
                {
                    // The current-folder label follows the same placement and wrap rules as the
                    // links.
                    if (j == 0)
                    {
                        currentLinkLabel.Location = new Point(10, 20);
                    }
                    else if (j > 0)
                    {
                        newLineFlag = false;

                        if (linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9 < groupBox2.Size.Width - 60)
                        {
                            currentLinkLabel.Location = new Point(linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9, linkLabel[j - 1].Location.Y);
                        }
                        else if (linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width + 9 > groupBox2.Size.Width - 60)
                        {
                            if (linkLabel[j - 1].Location.Y == 20)
                            {
                                currentLinkLabel.Location = new Point(10, 40);
                            }
                            else if (linkLabel[j - 1].Location.Y == 40)
                            {
                                currentLinkLabel.Location = new Point(10, 60);
                            }
                            else if (linkLabel[j - 1].Location.Y == 60)
                            {
                                linkLabel[j - 1].Text = "";
                                linkLabel[j - 1].Size = new Size(0, 0);
                                currentLinkLabel.Location = linkLabel[j - 1].Location;
                                newLineFlag = true;
                            }
                        }
                    }

                    // Same width cap as for the links: the label ends 30 pixels inside the group
                    // box's right edge.
                    if (currentLinkLabel.PreferredWidth > (groupBox2.Size.Width - currentLinkLabel.Location.X - 30))
                    {
                        currentLinkLabel.Size = new Size((groupBox2.Size.Width - currentLinkLabel.Location.X - 30), 12);
                    }
                    else
                    {
                        currentLinkLabel.Size = new Size(currentLinkLabel.PreferredWidth, 12);
                    }
                }

                // A separator is made for every label after the first, and it belongs between
                // entry j − 1 and entry j.
                if (j > 0)
                {
                    linkSymbolLabel[j - 1] = new Label();

                    // After a third-row collapse, the separator before the emptied link is cleared
                    // and a ">... >" separator takes its spot; the current label moves 20 pixels
                    // right if that text would reach it.
                    if (newLineFlag)
                    {
                        linkSymbolLabel[j - 2].Text = "";
                        linkSymbolLabel[j - 2].Size = new Size(0, 0);
                        linkSymbolLabel[j - 1].Text = ">... >";
                        linkSymbolLabel[j - 1].Location = linkSymbolLabel[j - 2].Location;
                        if ((linkSymbolLabel[j - 1].Location.X + linkSymbolLabel[j - 1].PreferredWidth) > currentLinkLabel.Location.X)
                        {
                            currentLinkLabel.Location = new Point(currentLinkLabel.Location.X + 20, currentLinkLabel.Location.Y);
                        }
                        linkSymbolLabel[j - 1].Size = new Size(linkSymbolLabel[j - 1].PreferredWidth, 12);
                    }
                    else
                    {
                        // Otherwise ">" sits right after the previous link, in the 9-pixel gap
                        // left by the layout above.
                        linkSymbolLabel[j - 1].Text = ">";
                        linkSymbolLabel[j - 1].Location = new Point(linkLabel[j - 1].Location.X + linkLabel[j - 1].Size.Width, linkLabel[j - 1].Location.Y);
                        linkSymbolLabel[j - 1].Size = new Size(linkSymbolLabel[j - 1].PreferredWidth, 12);
                    }
                }
            }

            // The link and separator arrays are added only when the path has two or more names,
            // because only then were they created.
            this.groupBox2.Controls.Add(currentLinkLabel);

            if (stackFileNameArray.Length > 1)
            {
                this.groupBox2.Controls.AddRange(linkLabel);
                this.groupBox2.Controls.AddRange(linkSymbolLabel);
            }
        }
        #endregion

        #region Main_FormClosing
        /// <summary>
        /// フォームクロージング
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name Main_FormClosing
        //!< \brief	フォームクロージング
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Logs out whenever the form closes, including the close after a successful upload;
            // the logout status is kept only in ret.
            ret = uploadClient.Logout();
        }
        #endregion

        #region folderListView_ColumnClick
        /// <summary>
        /// カラムクリック(並び替え)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name folderListView_ColumnClick
        //!< \brief	カラムクリック(並び替え)
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void folderListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            folderListView.BeginUpdate();
            // The column index is passed to the sorter; with one column this is index 0.
            folderListViewItemSorter.Column = e.Column;
            folderListView.Sort();
            folderListView.EndUpdate();
        }
        #endregion

        #region folderListView_ColumnWidthChanging
        /// <summary>
        /// カラム幅変更を無効化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name folderListView_ColumnWidthChanging
        //!< \brief	カラム幅変更を無効化
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void folderListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Restoring the old width and cancelling keeps the column size fixed when the user
            // drags its edge.
            e.NewWidth = folderListView.Columns[e.ColumnIndex].Width;
            e.Cancel = true;

        }
        #endregion

        #region folderListView_MouseDoubleClick
        /// <summary>
        /// ダブルクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name folderListView_MouseDoubleClick
        //!< \brief	ダブルクリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void folderListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only the left button acts. The folder whose name equals the focused item's text is
            // opened, and with duplicate names the first match in folderArrayList wins.
            if (e.Button == MouseButtons.Left)
            {
                for (int i = 0; i < folderArrayList.Count; i++)
                {
                    if (((ListView)sender).FocusedItem.Text == folderArrayList[i].folderName)
                    {
                        // ログインチェック
                        ret = Authenticate();
                        // Authenticate has already reported a failed login, so the handler returns
                        // quietly.
                        if (ret != StateList.SUCCESS)
                        {
                            return;
                        }
                        // The listing is fetched before the push, so a failed fetch leaves the
                        // stacks and the view unchanged.
                        ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                        if (ret != StateList.SUCCESS)
                        {
                            messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                            return;
                        }
                        stackFileID.Push(folderArrayList[i].fileID);
                        stackFileName.Push(folderArrayList[i].folderName);
                        stackFilePath.Push(folderArrayList[i].filePath);

                        // The back button is shown whenever the depth exceeds one, which is always
                        // the case after entering from the default folder.
                        if (stackFileID.Count <= 1)
                        {
                            break;
                        }
                        backButton.Visible = true;
                        break;
                    }
                }

                // Redraws even when no name matched, by re-parsing the current listing.
                RefreshFolderListView();
                RefreshLinkLabel();
            }
        }
        #endregion

        #region folderListView_KeyDown
        /// <summary>
        /// Enterキー押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name folderListView_KeyDown
        //!< \brief	Enterキー押下
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void folderListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same steps as a left double-click, so the two handlers hold identical
            // logic.
            if (e.KeyCode == Keys.Enter)
            {
                for (int i = 0; i < folderArrayList.Count; i++)
                {
                    // The focused item's text is matched against folder names, and the first match
                    // wins.
                    if (((ListView)sender).FocusedItem.Text == folderArrayList[i].folderName)
                    {
                        // ログインチェック
                        ret = Authenticate();
                        if (ret != StateList.SUCCESS)
                        {
                            return;
                        }
                        // The listing is fetched before the push, as in the double-click handler.
                        ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                        if (ret != StateList.SUCCESS)
                        {
                            messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                            return;
                        }
                        stackFileID.Push(folderArrayList[i].fileID);
                        stackFileName.Push(folderArrayList[i].folderName);
                        stackFilePath.Push(folderArrayList[i].filePath);

                        if (stackFileID.Count <= 1)
                        {
                            break;
                        }
                        backButton.Visible = true;
                        break;
                    }
                }

                // Rebuilds the folder view and the breadcrumb from the new stack top.
                RefreshFolderListView();
                RefreshLinkLabel();
            }
        }
        #endregion

        #region uploadFileListView_ColumnClick
        /// <summary>
        /// カラムクリック(並び替え)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name uploadFileListView_ColumnClick
        //!< \brief	カラムクリック(並び替え)
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void uploadFileListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            uploadFileListView.BeginUpdate();
            // Same single-column sort as the folder list.
            uploadFileListViewItemSorter.Column = e.Column;
            uploadFileListView.Sort();
            uploadFileListView.EndUpdate();
        }
        #endregion

        #region uploadFileListView_ColumnWidthChanging
        /// <summary>
        /// カラム幅変更を無効化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name uploadFileListView_ColumnWidthChanging
        //!< \brief	カラム幅変更を無効化
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void uploadFileListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Keeps the upload list's column width fixed, as for the folder list.
            e.NewWidth = uploadFileListView.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }
        #endregion

        #region backButton_Click
        /// <summary>
        /// 一つ上に戻るボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name backButton_Click
        //!< \brief	一つ上に戻るボタン
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void backButton_Click(object sender, EventArgs e)
        {
            // ログインチェック
            ret = Authenticate();
            if (ret != StateList.SUCCESS)
            {
                return;
            }
            // Pops the current folder from all three stacks. The button is visible only while they
            // hold more than one entry, so the Peek calls below find the parent.
            stackFileID.Pop();
            stackFileName.Pop();
            stackFilePath.Pop();

            logWriter.AddLog(String.Format("filePath: {0}", stackFilePath.Peek()));
            logWriter.AddLog(String.Format("fileID: {0}", stackFileID.Peek()));

            // Lists the parent, which is now the top of the stacks.
            ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                return;
            }

            RefreshFolderListView();
            RefreshLinkLabel();

            // Hides the button at depth one, for example after going back from the default folder
            // to マイフォルダ.
            if (stackFileID.Count <= 1)
            {
                backButton.Visible = false;
            }
        }
        #endregion

        #region linkLabel_LinkClicked
        /// <summary>
        /// リンククリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name linkLabel_LinkClicked
        //!< \brief	リンククリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Acts only when the clicked text is a name on the stack; entries above that name are
            // then popped.
            if (stackFileName.Contains(((LinkLabel)sender).Text))
            {
                // ログインチェック
                ret = Authenticate();
                if (ret != StateList.SUCCESS)
                {
                    return;
                }

                // Pops one entry a pass until the clicked name is on top (with duplicate names the
                // nearest one wins).
                while (((LinkLabel)sender).Text != stackFileName.Peek())
                {
                    stackFileID.Pop();
                    stackFileName.Pop();
                    stackFilePath.Pop();
                }

                logWriter.AddLog(String.Format("filePath: {0}", stackFilePath.Peek()));
                logWriter.AddLog(String.Format("fileID: {0}", stackFileID.Peek()));

                // Lists the folder that the click made current.
                ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                    return;
                }

                RefreshFolderListView();
                RefreshLinkLabel();

                // Hides the back button when the click returned to the first folder.
                if (stackFileID.Count <= 1)
                {
                    backButton.Visible = false;
                }
            }
        }
        #endregion

        #region createFolderButton_Click
        /// <summary>
        /// 新規フォルダボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name createFolderButton_Click
        //!< \brief	新規フォルダボタンクリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void createFolderButton_Click(object sender, EventArgs e)
        {
            // The CreateFolder dialog runs first. Only on OK does the form check the login and
            // relist the folder on top of the stack, leaving the breadcrumbs as they are.
            CreateFolder createFolder = new CreateFolder();
            if (createFolder.ShowDialog(this) == DialogResult.OK)
            {
                // ログインチェック
                ret = Authenticate();
                if (ret != StateList.SUCCESS)
                {
                    return;
                }

                logWriter.AddLog(String.Format("filePath: {0}", stackFilePath.Peek()));
                logWriter.AddLog(String.Format("fileID: {0}", stackFileID.Peek()));

                // Relists the current folder so the view reflects the server after the dialog.
                ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                    return;
                }
                RefreshFolderListView();
            }
        }
        #endregion

        #region tagHistoryButton_Click
        /// <summary>
        /// 最近付けたタグから選択ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name tagHistoryButton_Click
        //!< \brief	最近付けたタグから選択ボタンクリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void tagHistoryButton_Click(object sender, EventArgs e)
        {
            // ログインチェック
            ret = Authenticate();
            if (ret != StateList.SUCCESS)
            {
                return;
            }

            // Fetches the tag list into TagListResponseBody, which GetTagInfo then parses.
            ret = uploadClient.GetTagList();
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.TAG);
                return;
            }

            tagList = GetTagInfo();

            SelectTagList selectTagList = new SelectTagList(tagList);
            if (selectTagList.ShowDialog(this) == DialogResult.OK)
            {
                // The chosen result replaces the whole content of the tag box.
                this.tagTextBox.Text = selectTagList.Result;
            }
        }
        #endregion

        #region transferButton_Click
        /// <summary>
        /// 転送開始ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name transferButton_Click
        //!< \brief	転送開始ボタンクリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void transferButton_Click(object sender, EventArgs e)
        {
            // タグ
            string[] splitTags = new string[0];
            // A blank box gives an empty tag array; otherwise SplitTag splits the comma-separated
            // text, and a failed split stops before the dialog opens.
            if (tagTextBox.Text != "")
            {
                // タグを分割
                ret = splitTag.GetTags(tagTextBox.Text, ref splitTags);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.UPLOAD);
                    return;
                }
            }

            // 連動処理
            Transfer transferDialog = new Transfer(Transfer_DoWork, uploadFiles, splitTags);
            // The form is hidden while the Transfer dialog runs Transfer_DoWork with uploadFiles
            // and the tags.
            this.Hide();
            DialogResult dialogResult = transferDialog.ShowDialog(this);
            if (dialogResult == DialogResult.Cancel)
            {
                logWriter.AddLog("キャンセルされました");
            }
            else if (dialogResult == DialogResult.Abort)
            {
                // Abort carries the worker's exception, whose message is logged and shown as
                // StateList.UNKNOWN.
                Exception error = transferDialog.Error;
                logWriter.AddLog(String.Format("エラー: " + error.Message));
                ret = StateList.UNKNOWN;
                messageOutput.Message(ret, PhaseList.UPLOAD);
            }
            else if (dialogResult == DialogResult.OK)
            {
                // OK carries the worker's e.Result, which is the last FileUpload status.
                int result = (int)transferDialog.Result;
                messageOutput.Message(result, PhaseList.UPLOAD);
            }
            transferDialog.Dispose();

            // 処理が成功していれば、メインフォーム閉じる
            if (dialogResult == DialogResult.OK && ret == StateList.SUCCESS)
            {
                // ret here is the last value written; Transfer_DoWork stores each FileUpload
                // status in it, so an OK result with a failed upload keeps the form open. Close
                // raises FormClosing, which logs out.
                this.Close();
                return;
            }

            // 処理が失敗していても、まだ認証が切れていないかもしれないので、再ログインはする
            ret = uploadClient.LoginCheck();
            // After a failure or a cancel, the session is checked and renewed, and the usage
            // display is refreshed when that succeeds.
            if (ret != StateList.SUCCESS)
            {
                ret = uploadClient.Login(id, password);
            }
            if (ret == StateList.SUCCESS)
            {
                uploadClient.GetUsage();
                SetUsage();
            }

            List<string> uploadFileList = new List<string>(uploadFiles);
            // Removes the entries the worker blanked, and i-- rechecks the same index after each
            // removal. Example: with [a, b, c] and a failure at b, a was blanked and the list
            // becomes [b, c].
            for (int i = 0; i < uploadFileList.Count; i++)
            {
                if (uploadFileList[i] == "")
                {
                    uploadFileList.RemoveAt(i);
                    i--;
                }
            }
            uploadFiles = uploadFileList.ToArray();
            // The form comes back showing only the files that were not sent.
            this.Show();

            RefreshUploadFileListView();
        }

        /// <summary>
        /// Runs as the BackgroundWorker's DoWork on a thread-pool thread; its argument is an
        /// ArrayList holding the file array at index 0 and the tag array at index 1.
        /// </summary>
        private void Transfer_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            ArrayList arguments = (ArrayList)e.Argument;

            string[] targetFiles = (string[])arguments[0];
            string[] tags = (string[])arguments[1];

            logWriter.AddLog(String.Format("filePath: {0}", stackFilePath.Peek()));
            logWriter.AddLog(String.Format("fileID: {0}", stackFileID.Peek()));

            // Every file goes to the folder on top of the stack, set once before the loop.
            uploadClient.GetInstance_HttpRequestResponse().HTTP_FILE_ID = stackFileID.Peek();
            for (int i = 0; i < targetFiles.Length; i++)
            {
                // Cancellation is checked before each file, so a file already being sent finishes
                // first.
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                ret = uploadClient.FileUpload(targetFiles[i], tags);
                if (ret != StateList.SUCCESS)
                {
                    // Stops at the first failing file; ret keeps that code and becomes e.Result.
                    break;
                }

                // 何件中何番目か + アップロードファイル名
                int percentComplete = (i + 1) * 100 / targetFiles.Length;
                // Progress uses integer division: with 3 files the steps are 33, 66 and 100, and
                // the text reads like "2/3 name.jpg".
                StringBuilder sb = new StringBuilder();
                sb.Append((i + 1).ToString());
                sb.Append("/");
                sb.Append(targetFiles.Length);
                sb.Append(" ");
                sb.Append(Path.GetFileName(targetFiles[i]));

                string userState = sb.ToString();

                bw.ReportProgress(percentComplete, userState);
                // After a successful upload, entry i of uploadFiles, the array given to the
                // Transfer dialog, is blanked so that transferButton_Click drops it.
                uploadFiles[i] = "";
            }
            // Waits one second before setting the result. With no files, e.Result is whatever ret
            // already held.
            System.Threading.Thread.Sleep(1000);
            e.Result = ret;
        }
        #endregion

        #region cancelButton_Click
        /// <summary>
        /// キャンセルボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /*********************************
        //!< \name cancelButton_Click
        //!< \brief	キャンセルボタンクリック
        //!< \param	sender : イベントを発生させたオブジェクトへの参照
        //!< \param	e : イベント引数
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which logs out.
            this.Close();
        }
        #endregion

        #region SetUsage
        /// <summary>
        /// 使用状況に値をセット
        /// </summary>
        /*********************************
        //!< \name SetUsage
        //!< \brief	使用状況に値をセット
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private void SetUsage()
        {
            // Label texts come straight from the strings that GetUsage stored.
            this.usedCapacityLabel.Text = "使用容量: " + usageInfo.USAGE_USED_CAPACITY;
            this.freeSpaceLabel.Text = "空き容量: " + usageInfo.USAGE_FREE_SPACE;
            // The used rate text is parsed as a float and truncated: "37.8" gives 37, within the
            // progress bar's default 0 to 100 range.
            this.progressBar1.Value = (int)float.Parse(usageInfo.USAGE_USED_RATE);
        }
        #endregion

        #region フォルダの情報を取得
        /// <summary>
        /// フォルダの情報を取得
        /// </summary>
        /// <returns></returns>
        /*********************************
        //!< \name GetFolderInfo
        //!< \brief	フォルダの情報を取得
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private List<FolderList> GetFolderInfo()
        {
            XmlDocument doc = new XmlDocument();
            // Parses the last folder listing body, so GetFolderList must have run before this.
            doc.LoadXml(uploadClient.FoderListResponseBody);
            XmlElement root = doc.DocumentElement;

            #region idやfolder_pathを直接取得
            // The count attribute of the folders element bounds the loop.
            int folderCount = int.Parse(((XmlElement)root.SelectSingleNode("folders")).GetAttribute("count"));
            // Replaces the member list, so callers that assign the result back to folderArrayList
            // end up with the same object.
            folderArrayList = new List<FolderList>(); // メンバ変数初期化
            folderList = new FolderList();               // メンバ変数初期化

            // Element lists are taken from the whole document and matched by position: the i-th
            // file_id, file_path, folder_name and thumb_url are read as one folder.
            XmlNodeList myFileIDList = doc.GetElementsByTagName("file_id");
            XmlNodeList myFilePathList = doc.GetElementsByTagName("file_path");
            XmlNodeList myFolderNameList = doc.GetElementsByTagName("folder_name");
            XmlNodeList myThumbURLList = doc.GetElementsByTagName("thumb_url");

            for (int i = 0; i < folderCount; i++)
            {
                // 除外対象フォルダを除く
                if (myFilePathList[i].InnerText == "//マイフォルダ/スマートフォンフォルダ" ||
                    myFilePathList[i].InnerText == "//マイフォルダ/メールアップロードフォルダ")
                {
                    // Two fixed paths under マイフォルダ are never listed, so the result can hold fewer
                    // entries than count.
                    continue ;
                }

                folderList.fileID = myFileIDList[i].InnerText;
                folderList.filePath = myFilePathList[i].InnerText;
                folderList.folderName = myFolderNameList[i].InnerText;
                // The server URL is prefixed so the thumbnail address can be downloaded directly.
                folderList.thumbURL = (uriList.serverURL + myThumbURLList[i].InnerText);

                folderArrayList.Add(folderList);
            }
            #endregion

            return folderArrayList;
        }
        #endregion

        #region ファイルの情報を取得
        /// <summary>
        /// ファイルの情報を取得
        /// </summary>
        /// <returns></returns>
        /*********************************
        //!< \name GetFileInfo
        //!< \brief	ファイルの情報を取得
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private List<FileList> GetFileInfo()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(uploadClient.FoderListResponseBody);
            XmlElement root = doc.DocumentElement;
            // The file count is added to the folder count to bound the loop over the same
            // position-matched lists; 2 folders and 3 files give 5 entries, less any excluded
            // paths.
            int folderCount = int.Parse(((XmlElement)root.SelectSingleNode("folders")).GetAttribute("count"));
            int fileCount = int.Parse(((XmlElement)root.SelectSingleNode("files")).GetAttribute("count"));
            fileArrayList = new List<FileList>();
            fileList = new FileList();

            XmlNodeList myFileIDList = doc.GetElementsByTagName("file_id");
            XmlNodeList myFilePathList = doc.GetElementsByTagName("file_path");
            XmlNodeList myThumbURLList = doc.GetElementsByTagName("thumb_url");

            for (int i = 0; i < (folderCount + fileCount); i++)
            {
                // 除外対象フォルダを除く
                if (myFilePathList[i].InnerText == "//マイフォルダ/スマートフォンフォルダ" ||
                    myFilePathList[i].InnerText == "//マイフォルダ/メールアップロードフォルダ")
                {
                    // The same two fixed paths are skipped as in GetFolderInfo.
                    continue;
                }

                fileList.fileID = myFileIDList[i].InnerText;
                fileList.filePath = myFilePathList[i].InnerText;
                fileList.thumbURL = (uriList.serverURL + myThumbURLList[i].InnerText);

                fileArrayList.Add(fileList);
            }

            return fileArrayList;
        }
        #endregion

        #region タグの情報を取得
        /// <summary>
        /// タグの情報を取得
        /// </summary>
        /// <returns></returns>
        /*********************************
        //!< \name GetTagInfo
        //!< \brief	タグの情報を取得
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private TagList[] GetTagInfo()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(uploadClient.TagListResponseBody);
            XmlElement root = doc.DocumentElement;
            int tagCount = int.Parse(((XmlElement)root.SelectSingleNode("tags")).GetAttribute("count"));
            // An array of structs: tagList[i].tagName writes into the array element itself, so no
            // copy needs to be stored back.
            tagList = new TagList[tagCount];

            XmlNodeList myTagNameList = doc.GetElementsByTagName("tag_name");
            XmlNodeList myUseTimeList = doc.GetElementsByTagName("use_time");
            // Names and use times are matched by position, up to the count attribute of the tags
            // element.
            for (int i = 0; i < tagCount; i++)
            {
                tagList[i].tagName = myTagNameList[i].InnerText;
                tagList[i].useTime = myUseTimeList[i].InnerText;
            }

            return tagList;
        }
        #endregion

        #region 指定フォルダを取得する
        /// <summary>
        /// 指定フォルダを取得する
        /// </summary>
        /*********************************
        //!< \name GetSpecifiedFolder
        //!< \brief	指定フォルダを取得する
        //!< \param	なし
        //!< \return	フォルダ
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        private bool GetSpecifiedFolder(string folderName, ref string fileID)
        {
            // Finds the first folder in folderArrayList with exactly this name and copies its ID
            // into fileID. It returns true once the name matched, even when Authenticate or
            // GetFolderList then fails and nothing is pushed; it returns false only when no name
            // matched, and fileID is then left untouched.
            bool found = false;
            for (int i = 0; i < folderArrayList.Count; i++)
            {
                if (folderArrayList[i].folderName == folderName)
                {
                    found = true;
                    fileID = folderArrayList[i].fileID;
                    // ログインチェック
                    ret = Authenticate();
                    if (ret != StateList.SUCCESS)
                    {
                        return found;
                    }
                    ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                    if (ret != StateList.SUCCESS)
                    {
                        messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                        return found;
                    }
                    // Pushed only after the listing succeeded, so the stacks and the listing refer
                    // to the same folder.
                    stackFileID.Push(folderArrayList[i].fileID);
                    stackFileName.Push(folderArrayList[i].folderName);
                    stackFilePath.Push(folderArrayList[i].filePath);

                    if (stackFileID.Count <= 1)
                    {
                        break;
                    }
                    backButton.Visible = true;
                    break;
                }
            }

            return found;
        }
        #endregion

        #region インスタンス認証
        /// <summary>
        /// インスタンス認証
        /// </summary>
        /*********************************
        //!< \name Authenticate
        //!< \brief	インスタンス認証
        //!< \param	なし
        //!< \return	なし
        //!< \date	2017/07/18 作成
        //!< \date	YYYY/MM/DD 更新
        *********************************/
        public int Authenticate()
        {
            // A wait cursor is shown while the session is checked, and the default cursor is
            // restored before returning.
            this.Cursor = Cursors.WaitCursor;

            // LoginCheck runs first, and a full login with the stored id and password follows only
            // when the session is no longer valid. A message is shown only if that login also
            // fails, so callers return quietly on failure.
            ret = uploadClient.LoginCheck();
            if (ret != StateList.SUCCESS)
            {
                ret = uploadClient.Login(id, password);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.LOGIN);
                }
            }

            this.Cursor = Cursors.Default;
            return ret;
        }
        #endregion

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the two designer image lists; base.Dispose handles the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// コンポーネントの全てのメンバ
        /// </summary>
        private ProgressBar progressBar1;
        private Label usedCapacityLabel;
        private Label freeSpaceLabel;
        private GroupBox groupBox1;
        private Button transferButton;
        /// <summary>
        /// Besides the designer controls, groupBox2 hosts the breadcrumb labels that
        /// RefreshLinkLabel adds and removes.
        /// </summary>
        private GroupBox groupBox2;
        private ListView folderListView;
        /// <summary>
        /// Replaced at run time by SetFolderImageList with a 48×48 list of downloaded thumbnails.
        /// </summary>
        private ImageList folderImageList;
        private Button createFolderButton;
        /// <summary>
        /// Visible only while the stacks hold more than one folder.
        /// </summary>
        private Button backButton;
        private GroupBox groupBox3;
        private ListView uploadFileListView;
        /// <summary>
        /// Comma-separated tags typed by the user or chosen through tagHistoryButton.
        /// </summary>
        private TextBox tagTextBox;
        private Label tagDescriptionLabel;
        private Label tagLabel;
        private Button tagHistoryButton;
        /// <summary>
        /// A 1×25 list whose height sets the row height of uploadFileListView.
        /// </summary>
        private ImageList uploadFileImageList;
        private Button cancelButton;

        /// <summary>
        /// Builds the controls, fixes the form at 800×600 and wires the event handlers, including
        /// Load and FormClosing; the constructor calls it before the list view setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.usedCapacityLabel = new System.Windows.Forms.Label();
            this.freeSpaceLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.transferButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.backButton = new System.Windows.Forms.Button();
            this.createFolderButton = new System.Windows.Forms.Button();
            this.folderListView = new System.Windows.Forms.ListView();
            this.folderImageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tagHistoryButton = new System.Windows.Forms.Button();
            this.tagLabel = new System.Windows.Forms.Label();
            this.tagDescriptionLabel = new System.Windows.Forms.Label();
            this.tagTextBox = new System.Windows.Forms.TextBox();
            this.uploadFileListView = new System.Windows.Forms.ListView();
            this.uploadFileImageList = new System.Windows.Forms.ImageList(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(27, 47);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(400, 30);
            this.progressBar1.TabIndex = 0;
            // 
            // usedCapacityLabel
            // 
            this.usedCapacityLabel.AutoSize = true;
            this.usedCapacityLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.usedCapacityLabel.Location = new System.Drawing.Point(25, 30);
            this.usedCapacityLabel.Name = "usedCapacityLabel";
            this.usedCapacityLabel.Size = new System.Drawing.Size(53, 12);
            this.usedCapacityLabel.TabIndex = 1;
            this.usedCapacityLabel.Text = "使用容量";
            // 
            // freeSpaceLabel
            // 
            this.freeSpaceLabel.AutoSize = true;
            this.freeSpaceLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.freeSpaceLabel.Location = new System.Drawing.Point(342, 30);
            this.freeSpaceLabel.Name = "freeSpaceLabel";
            this.freeSpaceLabel.Size = new System.Drawing.Size(50, 12);
            this.freeSpaceLabel.TabIndex = 2;
            this.freeSpaceLabel.Text = "空き容量";
            this.freeSpaceLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.freeSpaceLabel);
            this.groupBox1.Controls.Add(this.usedCapacityLabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 93);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "使用状況";
            // 
            // transferButton
            // 
            this.transferButton.Location = new System.Drawing.Point(555, 520);
            this.transferButton.Name = "transferButton";
            this.transferButton.Size = new System.Drawing.Size(100, 30);
            this.transferButton.TabIndex = 7;
            this.transferButton.Text = "転送開始";
            this.transferButton.UseVisualStyleBackColor = false;
            this.transferButton.Click += new System.EventHandler(this.transferButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.backButton);
            this.groupBox2.Controls.Add(this.createFolderButton);
            this.groupBox2.Controls.Add(this.folderListView);
            this.groupBox2.Location = new System.Drawing.Point(12, 112);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 402);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "アップロード先";
            // 
            // backButton
            // 
            this.backButton.Image = global::Azukeru.Properties.Resources.backButtonImage;
            this.backButton.Location = new System.Drawing.Point(17, 85);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(123, 23);
            this.backButton.TabIndex = 1;
            this.backButton.Text = "一つ上に戻る";
            this.backButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.backButton.UseVisualStyleBackColor = false;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // createFolderButton
            // 
            this.createFolderButton.Image = global::Azukeru.Properties.Resources.createButtonFolderImage;
            this.createFolderButton.Location = new System.Drawing.Point(314, 85);
            this.createFolderButton.Name = "createFolderButton";
            this.createFolderButton.Size = new System.Drawing.Size(134, 23);
            this.createFolderButton.TabIndex = 2;
            this.createFolderButton.Text = "新規フォルダ作成";
            this.createFolderButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.createFolderButton.UseVisualStyleBackColor = false;
            this.createFolderButton.Click += new System.EventHandler(this.createFolderButton_Click);
            // 
            // folderListView
            // 
            this.folderListView.Location = new System.Drawing.Point(17, 114);
            this.folderListView.Name = "folderListView";
            this.folderListView.Size = new System.Drawing.Size(431, 272);
            this.folderListView.SmallImageList = this.folderImageList;
            this.folderListView.TabIndex = 0;
            this.folderListView.UseCompatibleStateImageBehavior = false;
            this.folderListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.folderListView_ColumnClick);
            this.folderListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.folderListView_ColumnWidthChanging);
            this.folderListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.folderListView_KeyDown);
            this.folderListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.folderListView_MouseDoubleClick);
            // 
            // folderImageList
            // 
            this.folderImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.folderImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.folderImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tagHistoryButton);
            this.groupBox3.Controls.Add(this.tagLabel);
            this.groupBox3.Controls.Add(this.tagDescriptionLabel);
            this.groupBox3.Controls.Add(this.tagTextBox);
            this.groupBox3.Controls.Add(this.uploadFileListView);
            this.groupBox3.Location = new System.Drawing.Point(479, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(293, 502);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "アップロードファイル";
            // 
            // tagHistoryButton
            // 
            this.tagHistoryButton.Location = new System.Drawing.Point(152, 473);
            this.tagHistoryButton.Name = "tagHistoryButton";
            this.tagHistoryButton.Size = new System.Drawing.Size(135, 23);
            this.tagHistoryButton.TabIndex = 6;
            this.tagHistoryButton.Text = "最近付けたタグから選択";
            this.tagHistoryButton.UseVisualStyleBackColor = false;
            this.tagHistoryButton.Click += new System.EventHandler(this.tagHistoryButton_Click);
            // 
            // tagLabel
            // 
            this.tagLabel.AutoSize = true;
            this.tagLabel.Location = new System.Drawing.Point(6, 421);
            this.tagLabel.Name = "tagLabel";
            this.tagLabel.Size = new System.Drawing.Size(22, 12);
            this.tagLabel.TabIndex = 3;
            this.tagLabel.Text = "タグ";
            // 
            // tagDescriptionLabel
            // 
            this.tagDescriptionLabel.AutoSize = true;
            this.tagDescriptionLabel.ForeColor = System.Drawing.Color.Red;
            this.tagDescriptionLabel.Location = new System.Drawing.Point(6, 458);
            this.tagDescriptionLabel.Name = "tagDescriptionLabel";
            this.tagDescriptionLabel.Size = new System.Drawing.Size(244, 12);
            this.tagDescriptionLabel.TabIndex = 2;
            this.tagDescriptionLabel.Text = "複数設定したい場合、「,」区切りで入力してください";
            // 
            // tagTextBox
            // 
            this.tagTextBox.Location = new System.Drawing.Point(6, 436);
            this.tagTextBox.Name = "tagTextBox";
            this.tagTextBox.Size = new System.Drawing.Size(281, 19);
            this.tagTextBox.TabIndex = 5;
            // 
            // uploadFileListView
            // 
            this.uploadFileListView.Location = new System.Drawing.Point(6, 18);
            this.uploadFileListView.Name = "uploadFileListView";
            this.uploadFileListView.Size = new System.Drawing.Size(281, 390);
            this.uploadFileListView.TabIndex = 4;
            this.uploadFileListView.UseCompatibleStateImageBehavior = false;
            this.uploadFileListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.uploadFileListView_ColumnClick);
            this.uploadFileListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.uploadFileListView_ColumnWidthChanging);
            // 
            // uploadFileImageList
            // 
            this.uploadFileImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.uploadFileImageList.ImageSize = new System.Drawing.Size(1, 25);
            this.uploadFileImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(672, 520);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 30);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.transferButton);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "Main";
            this.Text = "フレッツ・あずけ～るへ転送";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
    #endregion
}
