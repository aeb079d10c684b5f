// Console start of the stand-in storage server (see StorageServer.cs):
// StorageServer.exe [--port 18080] [--data data] [--capacity bytes] --account id:password[:unregistered] ...
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 18080;
            string data = "data";
            long capacity = 100L * 1024 * 1024;
            List<string> accounts = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                    case "--capacity":
                        capacity = long.Parse(args[i + 1]);
                        break;
                    case "--account":
                        accounts.Add(args[i + 1]);
                        break;
                    default:
                        accounts.Clear();
                        i = args.Length;
                        break;
                }
            }

            // An odd number of arguments, an unknown option, no account, or an account with
            // nothing before its first colon gives the usage text and exit code 1.
            if (args.Length % 2 != 0 || accounts.Count == 0 || accounts.Exists(a => a.IndexOf(':') <= 0))
            {
                Console.Error.WriteLine("usage: StorageServer.exe [--port 18080] [--data data] [--capacity bytes] --account id:password[:unregistered] ...");
                return 1;
            }

            StorageServer server = new StorageServer(port, data, capacity, accounts.ToArray());
            server.Start();
            Console.WriteLine("StorageServer on http://127.0.0.1:{0}/ data {1} capacity {2} accounts {3}", port, server.DataFolder, capacity, accounts.Count);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
