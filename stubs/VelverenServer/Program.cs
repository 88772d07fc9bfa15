// Part of the stand-in of the vendor's back end: console entry point of the local server.
using System;
using System.IO;
using System.Threading;

namespace VelverenServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 8765;
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var server = new Server(dataDir);
            Console.WriteLine(server.Start(port));
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
