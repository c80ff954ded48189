// Stand-in for the vendor cloud: starts CloudStubServer (see there) on 127.0.0.1.
// Usage: mono BOSCloudStub.exe [http://127.0.0.1:PORT/] [outbox.jsonl]
// Without arguments it uses BOS_CLOUD_URL, else http://127.0.0.1:5080/, and keeps no outbox file.
using System;
using System.Threading;

namespace BOSCloudStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BOS_CLOUD_URL");
            if (string.IsNullOrWhiteSpace(prefix))
            {
                prefix = "http://127.0.0.1:5080/";
            }
            string outbox = args.Length > 1 ? args[1] : null;

            using (var server = new CloudStubServer(prefix, outbox))
            {
                server.Start();
                Console.WriteLine("Cloud stand-in listening on " + server.Prefix + " (licence: always refused).");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }
    }
}
