/*
 * Tests the failure cases for login, the session, folder names, capacity and transfers. Each test
 * runs inside a disposable Site that supplies the client, a started Main, a local folder and the
 * server. Most tests start Main through site.Start, then either call the client directly or drive
 * the upload. Uploads go through JobTests.Transfer or through ClickTransfer, which presses the
 * real button while a timer closes message boxes and can press cancel. Main works on the caller's
 * files array, so the tests read that array afterwards to see which entries were left unsent.
 */
using System;
using System.ComponentModel;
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
    /// The error paths the uploads and folder moves rest on: the login result, the session check, the folder name, the
    /// capacity, a transfer that fails or is cancelled.
    /// </summary>
    public class ErrorPathTests
    {
        /// <summary>
        /// A wrong password gives StorageServer.LOGIN_FAILED, while the "guest" account gives
        /// StateList.NOT_REGISTRATION, so a caller can tell the two failures apart.
        /// </summary>
        [Fact]
        public void AFailedLoginGivesTheServerCodeAndAnUnregisteredAccountNotRegistration()
        {
            using (Site site = new Site())
            {
                Assert.Equal(StorageServer.LOGIN_FAILED, site.Client.Login("user", "wrong"));
                Assert.Equal(StateList.NOT_REGISTRATION, site.Client.Login("guest", "pw"));
            }
        }

        [Fact]
        public void WithoutAValidSessionCallsFailAndAuthenticateLogsInAgain()
        {
            using (Site site = new Site())
            {
                // Before any login the client holds no session id, which gives NO_SESSION rather
                // than UNKNOWN_SESSION.
                Assert.Equal(StorageServer.NO_SESSION, site.Client.GetUsage());
                Main main = site.Start();
                // Overwriting the id makes the server receive one it does not know, which is the
                // UNKNOWN_SESSION case.
                site.Client.GetInstance_HttpRequestResponse().HTTP_SESSION_ID = "expired";
                Assert.Equal(StorageServer.UNKNOWN_SESSION, site.Client.GetUsage());

                // Authenticate must log in again and store a fresh id, since the next GetUsage on
                // the same client succeeds.
                Assert.Equal(StateList.SUCCESS, main.Authenticate());
                Assert.Equal(StateList.SUCCESS, site.Client.GetUsage());
            }
        }

        [Fact]
        public void AnEmptyFolderNameIsRefused()
        {
            using (Site site = new Site())
            using (CreateFolder dialog = new CreateFolder())
            {
                Main main = site.Start();
                // Whitespace-only text counts as empty, so the OK button stays disabled, and the
                // client call below is refused on its own with INVALID_FOLDER_NAME.
                Get<TextBox>(dialog, "folderNameTextBox").Text = "  ";
                Assert.False(Get<Button>(dialog, "okButton").Enabled);

                // The folder would be created under the id on top of Main's stackFileID.
                site.Client.GetInstance_HttpRequestResponse().HTTP_FILE_ID = main.stackFileID.Peek();
                Assert.Equal(StorageServer.INVALID_FOLDER_NAME, site.Client.CreateFolder(string.Empty));
            }
        }

        [Fact]
        public void AFileOverTheCapacityFailsAndLeavesItAndTheFilesAfterItUnsent()
        {
            // 10 bytes fit within the 1000 passed to Site, but 2000 bytes do not.
            using (Site site = new Site(1000))
            {
                Main main = site.Start();
                string[] files = { Path.Combine(site.Folder, "a.txt"), Path.Combine(site.Folder, "big.bin"), Path.Combine(site.Folder, "c.txt") };
                File.WriteAllBytes(files[0], new byte[10]);
                File.WriteAllBytes(files[1], new byte[2000]);
                File.WriteAllBytes(files[2], new byte[10]);
                // The worker blanks each entry it has sent, so a.txt becomes empty, while big.bin
                // and c.txt, from the failure onward, keep their paths.
                string[] unsent = { string.Empty, files[1], files[2] };

                // FileUpload tries 4 times, 15 s apart, before it gives up.
                DialogResult result = JobTests.Transfer(main, files, new string[0], out object code);

                // The dialog still closes with OK on failure, and the error comes back in its
                // Result code instead.
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(StorageServer.OVER_CAPACITY, code);
                Assert.Equal(unsent, files);
                // Only a.txt reached the folder, so the upload stops at the first failing file
                // rather than skipping past it.
                Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(site.MyFolder()).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void AMissingFileFailsAndStaysUnsent()
        {
            using (Site site = new Site())
            {
                Main main = site.Start();
                // The file is never written, so the upload cannot read it, and the code is
                // StateList.UNKNOWN.
                string missing = Path.Combine(site.Folder, "missing.txt");
                string[] files = { missing };

                JobTests.Transfer(main, files, new string[0], out object code);

                Assert.Equal(StateList.UNKNOWN, code);
                Assert.Equal(new[] { missing }, files);
            }
        }

        [Fact]
        public void CancellingTheTransferKeepsTheWindowWithTheUnsentFiles()
        {
            // With room for the 8 MiB file, the cancel is the only thing that can stop the
            // transfer, and the large file keeps the worker busy long enough for a timer tick to
            // catch it.
            using (Site site = new Site(1 << 24))
            {
                Main main = site.Start();
                string[] files = { Path.Combine(site.Folder, "big.bin"), Path.Combine(site.Folder, "c.txt") };
                File.WriteAllBytes(files[0], new byte[8 << 20]);
                File.WriteAllBytes(files[1], new byte[10]);

                ClickTransfer(main, files, true);

                // After a cancel, Main stays open, and the unsent c.txt is still last in its list.
                Assert.True(main.Visible);
                Assert.Equal(files[1], Get<string[]>(main, "uploadFiles").Last());
                main.Dispose();
            }
        }

        [Fact]
        public void AFolderInTheListFailsTheTransferAndKeepsTheWindow()
        {
            using (Site site = new Site())
            {
                Main main = site.Start();
                // A directory sits first in the list, so the transfer fails with code -2, and
                // neither entry is blanked, not even the CSV path after it.
                string[] files = { site.Folder, site.Csv };

                string message = ClickTransfer(main, files, false);

                Assert.Equal("転送に失敗しました。(エラーコード: -2)", message);
                Assert.True(main.Visible);
                Assert.Equal(new[] { site.Folder, site.Csv }, Get<string[]>(main, "uploadFiles"));
                main.Dispose();
            }
        }

        /// <summary>
        /// Clicks 転送開始 with the files while a timer closes the message boxes (Mono's, which are forms) and,
        /// with cancel, clicks the transfer dialog's キャンセル once its worker runs. Gives the last message.
        /// </summary>
        private static string ClickTransfer(Main main, string[] files, bool cancel)
        {
            // The tick handler writes to this, and each message box overwrites it, so the last
            // text shown is returned, or null if no box appeared.
            string message = null;
            Set(main, "uploadFiles", files);
            // Windows Forms timer ticks run on the UI thread, so the handler still runs while
            // transferButton_Click sits in its modal dialog and message boxes.
            using (Timer timer = new Timer { Interval = 10 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToArray copies OpenForms first, because closing a form inside the loop
                    // changes the collection.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Cancel is pressed only while the worker is busy, so it reaches a job
                        // that is running.
                        if (cancel && form is Transfer && Get<BackgroundWorker>(form, "backgroundWorker").IsBusy)
                        {
                            Call(form, "cancelButton_Click", null, EventArgs.Empty);
                        }
                        else if (form.GetType().Name == "MessageBoxForm")
                        {
                            // Message boxes are matched by type name, and their text is read from
                            // the msgbox_text field.
                            message = Get<string>(form, "msgbox_text");
                            form.Close();
                        }
                    }
                };
                timer.Start();
                // The click returns only after the dialogs it opened have been closed, and the
                // timer is disposed after that.
                Call(main, "transferButton_Click", null, EventArgs.Empty);
            }

            return message;
        }
    }
}
