// Stand-in for an outgoing mail server: starts SmtpStubServer (see there) on 127.0.0.1 and prints
// each message it receives. Usage: mono SmtpStub.exe [PORT] (default 2525).
using System;

namespace SmtpStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            using (var server = new SmtpStubServer(port))
            {
                server.Start();
                Console.WriteLine("SMTP stand-in listening on 127.0.0.1:" + server.Port + ".");
                foreach (ReceivedMail mail in server.Messages.GetConsumingEnumerable())
                {
                    Console.WriteLine("From " + mail.From + " to " + mail.To + ":\n" + mail.Data);
                }
            }

            return 0;
        }
    }
}
