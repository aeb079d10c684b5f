using System;
using System.Diagnostics;
using System.IO;
using Azukeru;
using Azukeru.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Azukeru.Tests
{
    /// <summary>
    /// The program's start: its exit code without arguments, and the login against a closed port.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void WithoutArgumentsTheProgramExitsWithInvalidCommandParam()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Azukeru.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };

            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                // The exit code is a byte on Linux.
                Assert.Equal(StateList.INVALID_COMMAND_PARAM & 0xff, process.ExitCode & 0xff);
            }
        }

        [Fact]
        public void LoginToAClosedPortGivesConnectFailed()
        {
            Settings.Default["ServerURL"] = "http://127.0.0.1:1";
            UploadClient uploadClient = new UploadClient(0);
            uploadClient.SetLogPath(Path.Combine(Path.GetTempPath(), "list.csv"));

            Assert.Equal(StateList.CONNECT_FAILED, uploadClient.Login("a", "b"));
        }
    }
}
