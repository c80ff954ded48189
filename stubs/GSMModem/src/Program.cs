// Stand-in for a serial GSM modem: starts GSMModemStubServer (see there) on a pseudo-terminal and
// prints its path and each SMS sent. Typing "number text" on stdin delivers an incoming SMS.
using System;

namespace GSMModemStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var modem = new GSMModemStubServer())
            {
                Console.WriteLine("GSM modem stand-in on " + modem.SlavePath + " (set it as Messaging's COM Port).");
                System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (var sms in modem.SentSms.GetConsumingEnumerable())
                    {
                        Console.WriteLine("SMS to " + sms.Number + ": " + sms.Text);
                    }
                });

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    if (space > 0)
                    {
                        modem.ReceiveSms(line.Substring(0, space), line.Substring(space + 1));
                    }
                }
            }

            return 0;
        }
    }
}
