using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BOSCloudStub;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using GSMModemStub;
using SmtpStub;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>
    /// General\Messaging in the started server: e-mail through the SMTP stand-in or the cloud
    /// stand-in's relay, SMS through GSMModemDriver on the GSM modem stand-in's pseudo-terminal.
    /// </summary>
    public class MessagingTests
    {
        [Fact]
        public void Email_ReachesSmtpServer()
        {
            using (var smtp = new SmtpStubServer())
            using (var server = new RunningServer())
            {
                smtp.Start();
                NodeHost messaging = server.Root.MessagesHost;
                messaging.SetSetting("EnableEmail", true);
                messaging.SetSetting("SMTPServer", "127.0.0.1");
                messaging.SetSetting("SMTPPort", smtp.Port);
                messaging.SetSetting("UseTLS", false);
                messaging.SetSetting("MailFrom", "bos@example.com");
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                ada.SetSetting("EmailAddress", "ada@example.com");

                ada.CallFunction("SendEmail", new CMString("Garage"), new CMString("The garage door is open."));

                Assert.True(smtp.Messages.TryTake(out ReceivedMail mail, 30000), "no mail reached the SMTP stand-in");
                Assert.Equal("bos@example.com", mail.From);
                Assert.Equal("ada@example.com", mail.To);
                Assert.Contains("Subject: Garage", mail.Data);
                Assert.Contains("The garage door is open.", mail.Data);
            }
        }

        [Fact]
        public void Email_WithoutSmtp_GoesThroughCloudRelay()
        {
            string outbox = Path.GetTempFileName();
            using (var cloud = new CloudStubServer("http://127.0.0.1:" + FreePort() + "/", outbox))
            {
                cloud.Start();
                Environment.SetEnvironmentVariable("BOS_CLOUD_URL", cloud.Prefix);
                try
                {
                    using (var server = new RunningServer())
                    {
                        server.Root.MessagesHost.CallFunction("SendEmail", "ada@example.com", "Garage", "Relayed.");

                        Assert.True(RunningServer.WaitFor(() => File.ReadAllText(outbox).Contains("Relayed.")), "nothing relayed");
                        Assert.Contains("ada@example.com", File.ReadAllText(outbox));
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("BOS_CLOUD_URL", null);
                    File.Delete(outbox);
                }
            }
        }

        [Fact]
        public void Sms_SentThroughModem_AndIncomingSmsRoutedToUser()
        {
            using (var modem = new GSMModemStubServer())
            using (var server = new RunningServer())
            {
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                ada.SetSetting("GSMNumber", "+15550100123");
                NodeHost messaging = server.Root.MessagesHost;
                messaging.SetSetting("COMPort", modem.SlavePath, false);
                messaging.SetSetting("EnableGSM", true);

                Assert.True(RunningServer.WaitFor(() => (bool)messaging.GetValue("Connected")), "modem not connected: " + string.Join(" | ", modem.Commands));
                Assert.True(RunningServer.WaitFor(() => (int)messaging.GetValue("SignalStrength") == 67), "no signal strength"); // +CSQ: 20 of 30

                ada.CallFunction("SendSMS", new CMString("Water leak in the cellar."));
                Assert.True(modem.SentSms.TryTake(out var sms, 30000), "no SMS: " + string.Join(" | ", modem.Commands));
                Assert.Equal(("+15550100123", "Water leak in the cellar."), sms);

                modem.ReceiveSms("+15550100123", "Heating ON");
                Assert.True(RunningServer.WaitFor(() => (string)ada.GetValue("ReceivedSMS") == "heating on"), "SMS not routed: " + string.Join(" | ", modem.Commands));
                Assert.Equal("Heating ON", messaging.GetValue("LastIncomingMessage"));
                Assert.True(RunningServer.WaitFor(() => modem.Commands.Contains("AT+CMGD=1")), "read SMS not deleted");
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
