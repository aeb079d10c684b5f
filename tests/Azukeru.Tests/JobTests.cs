/*
 * Runs each user-facing job end to end: the exe with /a and without it, breadcrumb navigation,
 * folder creation, tag history, upload with tags, logout on close and log masking. Each test opens
 * a Site, which owns the server, the client and the folders. The tests check both the UI state and
 * either the server's request log or the files under MyFolder. Private members of Main and its
 * dialogs are reached through Site's Get, Set and Call. Transfer is shared with ErrorPathTests and
 * runs the upload worker in the progress dialog, giving back the dialog result and the Result
 * code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Azukeru;
using Stubs;
using Xunit;
using static Azukeru.Tests.Site;

namespace Azukeru.Tests
{
    /// <summary>
    /// One test for each thing part 001 does for its user, against the stand-in storage server.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void SlashAExitsWithZeroForARegisteredAccount()
        {
            using (Site site = new Site())
            {
                // With /a the exe only checks the login and exits with SUCCESS, and the server
                // sees a single login POST and nothing else.
                Process exe = site.StartExe("/c \"" + site.Csv + "\" /i user /p \"" + Password + "\" /a");

                // A hung process fails the test after 60 s instead of blocking the run.
                Assert.True(exe.WaitForExit(60000));
                Assert.Equal(StateList.SUCCESS, exe.ExitCode);
                Assert.Equal(new[] { "POST /service/fbs/login -> 200" }, site.Server.Requests);
            }
        }

        [Fact]
        public void StartEntersTheDefaultFolderInsideMyFolderMadeOnTheFirstRun()
        {
            using (Site site = new Site())
            {
                // Without /a the exe stays open, so the test waits on the request log rather than
                // on an exit code.
                site.StartExe("/c \"" + site.Csv + "\" /i user /p \"" + Password + "\"");

                // The default folder is entered after the second login check.
                site.WaitFor(r => r.Count(l => l.StartsWith("GET /service/fbs/login")) == 2 && r.Last().EndsWith("/list -> 200"));
                string[] requests = site.Server.Requests;
                // The first three requests are login, usage and folder list, in that order, and
                // exactly one folder POST follows, which makes the default folder.
                Assert.Equal(new[] { "POST /service/fbs/login -> 200", "GET /service/fbs/usage -> 200", "GET /service/fbs/folder/list -> 200" }, requests.Take(3));
                Assert.Single(requests, l => l.StartsWith("POST /service/fbs/folder/"));
                Assert.True(Directory.Exists(site.MyFolder(UriList.defaultFolderName)));
            }
        }

        [Fact]
        public void ABreadcrumbLinkSeveralLevelsUpOpensThatFolder()
        {
            using (Site site = new Site())
            {
                // The nested path exists before Start opens it, so the current folder is c, three
                // levels below マイフォルダ.
                Directory.CreateDirectory(site.MyFolder("a", "b", "c"));
                Main main = site.Start("a", "b", "c");
                // RefreshLinkLabel builds the breadcrumb links inside groupBox2, and the root link
                // is then found by its text.
                Call(main, "RefreshLinkLabel");
                LinkLabel myFolder = Get<GroupBox>(main, "groupBox2").Controls.OfType<LinkLabel>().Single(l => l.Text == "マイフォルダ");

                Call(main, "linkLabel_LinkClicked", myFolder, null);

                // Clicking the root link unwinds the folder stack to its first entry, and the list
                // then shows only folder a.
                Assert.Equal(new[] { "マイフォルダ" }, main.stackFileName);
                Assert.Equal(new[] { "a" }, Get<ListView>(main, "folderListView").Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void TheNewFolderDialogCreatesTheFolderUnderTheFolderShown()
        {
            using (Site site = new Site())
            using (CreateFolder dialog = new CreateFolder())
            {
                Directory.CreateDirectory(site.MyFolder("a"));
                Main main = site.Start("a");
                // The new folder's parent is the folder its owner Main shows, here a.
                dialog.Owner = main;
                // The surrounding spaces are trimmed from the folder name that gets created.
                Get<TextBox>(dialog, "folderNameTextBox").Text = " 新しいフォルダ ";

                Call(dialog, "okButton_Click", null, EventArgs.Empty);

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.True(Directory.Exists(site.MyFolder("a", "新しいフォルダ")));
            }
        }

        [Fact]
        public void TheTagHistoryListsEarlierTagsAndTheChoiceFillsTheTagBox()
        {
            using (Site site = new Site())
            {
                Main main = site.Start();
                string file = Path.Combine(site.Folder, "a.txt");
                File.WriteAllText(file, "a");
                // The upload target is the id of the folder Main shows.
                site.Client.GetInstance_HttpRequestResponse().HTTP_FILE_ID = main.stackFileID.Peek();
                Assert.Equal(StateList.SUCCESS, site.Client.FileUpload(file, new[] { "請求書", "2024" }));
                // Loading the tag list after an upload with two tags gives GetTagInfo something to
                // build the history from.
                Assert.Equal(StateList.SUCCESS, site.Client.GetTagList());

                using (SelectTagList dialog = new SelectTagList((TagList[])Call(main, "GetTagInfo")))
                {
                    dialog.Show();
                    foreach (ListViewItem item in Get<ListView>(dialog, "tagListView").Items)
                    {
                        item.Selected = true;
                    }

                    Call(dialog, "okButton_Click", null, EventArgs.Empty);
                    // Selecting every row joins the tags with commas, giving "2024,請求書", which is
                    // not the order they were uploaded in.
                    Assert.Equal("2024,請求書", dialog.Result);
                }
            }
        }

        [Fact]
        public void TransferSendsTheFilesWithTheirTagsIntoTheFolderShown()
        {
            using (Site site = new Site())
            {
                Directory.CreateDirectory(site.MyFolder("a"));
                Main main = site.Start("a");
                string[] files = { Path.Combine(site.Folder, "写真.jpg"), Path.Combine(site.Folder, "b.pdf") };
                File.WriteAllBytes(files[0], new byte[300]);
                File.WriteAllBytes(files[1], new byte[200]);

                // Both files go into folder a with the tag "tag", and each sent entry is blanked.
                DialogResult result = Transfer(main, files, new[] { "tag" }, out object code);

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(StateList.SUCCESS, code);
                Assert.Equal(new[] { string.Empty, string.Empty }, files);
                Assert.Equal(new byte[300], File.ReadAllBytes(site.MyFolder("a", "写真.jpg")));
                Assert.Equal(StateList.SUCCESS, site.Client.GetUsage());
                // The used capacity of 500 is the two files added together, 300 + 200 bytes.
                Assert.Equal("500", site.Client.GetInstance_UsageInfo().USAGE_USED_CAPACITY);
                Assert.Equal(StateList.SUCCESS, site.Client.GetTagList());
                // The raw tag list response is searched for the new tag's tag_name element.
                Assert.Contains("<tag_name>tag</tag_name>", site.Client.TagListResponseBody);
            }
        }

        [Fact]
        public void ClosingTheWindowLogsOut()
        {
            using (Site site = new Site())
            {
                Main main = site.Start();
                string session = site.Client.GetInstance_HttpRequestResponse().HTTP_SESSION_ID;

                // The closing handler sends a DELETE to the login endpoint.
                Call(main, "Main_FormClosing", main, new FormClosingEventArgs(CloseReason.UserClosing, false));

                Assert.Equal("DELETE /service/fbs/login -> 200", site.Server.Requests.Last());
                // Putting the old id back shows that the server no longer accepts that session.
                site.Client.GetInstance_HttpRequestResponse().HTTP_SESSION_ID = session;
                Assert.Equal(StorageServer.UNKNOWN_SESSION, site.Client.LoginCheck());
            }
        }

        [Fact]
        public void TheLogsBesideTheCsvMaskThePasswordAndTheSession()
        {
            using (Site site = new Site())
            {
                Main main = site.Start();
                string session = site.Client.GetInstance_HttpRequestResponse().HTTP_SESSION_ID;

                foreach (string name in new[] { "uploadLog.txt", "clientLog.txt" })
                {
                    // FileShare.ReadWrite lets the test read logs that the app may still hold open
                    // for writing.
                    using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(site.Folder, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        string log = reader.ReadToEnd();
                        // Neither the password nor the live session id may appear in either log.
                        Assert.DoesNotContain(Password, log);
                        Assert.DoesNotContain(session, log);
                    }
                }
            }
        }

        /// <summary>
        /// Runs Main's upload worker in the progress dialog, as transferButton_Click does.
        /// </summary>
        internal static DialogResult Transfer(Main main, string[] files, string[] tags, out object code)
        {
            // The worker reads Main's uploadFiles, set here to the caller's array, so the caller
            // sees each sent entry blanked.
            Set(main, "uploadFiles", files);
            // The worker method is bound on main by name, so the test runs the same method the
            // form uses.
            DoWorkEventHandler work = (DoWorkEventHandler)Delegate.CreateDelegate(typeof(DoWorkEventHandler), main, "Transfer_DoWork");
            using (Transfer dialog = new Transfer(work, files, tags))
            {
                // ShowDialog returns once the dialog has closed after the worker ends, and Result
                // then holds the code the worker left.
                DialogResult result = dialog.ShowDialog();
                code = dialog.Result;
                return result;
            }
        }
    }
}
