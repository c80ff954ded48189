using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BOSCommon.Services.Result;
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
                UseSmtp(server.Root.MessagesHost, smtp);
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                ada.SetSetting("EmailAddress", "ada@example.com");

                // Subject and body go as CMString values, and the recipient comes from the user's
                // EmailAddress setting.
                ada.CallFunction("SendEmail", new CMString("Garage"), new CMString("The garage door is open."));

                Assert.True(smtp.Messages.TryTake(out ReceivedMail mail, 30000), "no mail reached the SMTP stand-in");
                // The sender is the MailFrom value set by UseSmtp.
                Assert.Equal("bos@example.com", mail.From);
                Assert.Equal("ada@example.com", mail.To);
                Assert.Contains("Subject: Garage", mail.Data);
                Assert.Contains("The garage door is open.", mail.Data);
            }
        }

        [Fact]
        public async Task SetUser_MailsCredentials_ThatLogIn()
        {
            using (var smtp = new SmtpStubServer())
            using (var server = new RunningServer())
            {
                smtp.Start();
                UseSmtp(server.Root.MessagesHost, smtp);
                NodeHost guest = server.Root.UsersHost.AddSubnode("Guest", new User());

                // SetUser takes an e-mail address, first name, last name, an empty fourth value
                // and a language. It must return true and mail the new credentials.
                Assert.True((bool)guest.CallFunction("SetUser", new CMString("grace@example.com"), new CMString("Grace"), new CMString("Hopper"), new CMString(""), new CMString("English")));

                Assert.True(smtp.Messages.TryTake(out ReceivedMail mail, 30000), "no mail reached the SMTP stand-in");
                Assert.Equal("grace@example.com", mail.To);
                // Undoes quoted-printable: soft line breaks (= at a line end) are dropped and each
                // =XX hex pair becomes its character, so =3D turns back into =. HTML entities are
                // decoded after that.
                string body = WebUtility.HtmlDecode(Regex.Replace(mail.Data.Replace("=\r\n", ""), "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()));
                // The password is the lazy match between "Password: " and the next <br>.
                string password = Regex.Match(body, "Password: (.*?)<br>").Groups[1].Value;
                Assert.Equal(10, password.Length);
                // The decoded password must actually log in through the same login path the users
                // tests use.
                Assert.Equal(LoginResult.StatusOk, (await UsersTests.LoginAsync(server, "grace@example.com", password)).Status);
            }
        }

        [Fact]
        public void EmailWithoutSmtp_AndPush_GoThroughCloudRelay()
        {
            string outbox = Path.GetTempFileName();
            // The relay listens on a free local port and writes what it relays to the temporary
            // outbox file read back below.
            using (var cloud = new CloudStubServer("http://127.0.0.1:" + BOSServer.Tests.TestDataFolder.FreePort() + "/", outbox))
            {
                cloud.Start();
                // Set before RunningServer is built. The finally block clears it and deletes the
                // outbox, so no other test in the process sees the relay.
                Environment.SetEnvironmentVariable("BOS_CLOUD_URL", cloud.Prefix);
                try
                {
                    using (var server = new RunningServer())
                    {
                        // No SMTP settings are made here, so the mail takes the relay. The node's
                        // own SendEmail takes plain strings.
                        server.Root.MessagesHost.CallFunction("SendEmail", "ada@example.com", "Garage", "Relayed.");

                        Assert.True(RunningServer.WaitFor(() => cloud.ReadOutbox().Contains("Relayed.")), "nothing relayed");
                        Assert.Contains("ada@example.com", cloud.ReadOutbox());

                        // Push notifications to a user's phone take the same relay.
                        NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                        ((User)ada.NodeObject).SetClientDevice("127.0.0.1", "AdaPhone", "Android", "push-token-1");
                        // The push goes to the token of the client device registered just above,
                        // which the outbox must then contain.
                        ada.CallFunction("SendAlertPush", new CMString("Window open."));
                        Assert.True(RunningServer.WaitFor(() => cloud.ReadOutbox().Contains("Window open.")), "no push relayed");
                        Assert.Contains("push-token-1", cloud.ReadOutbox());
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
        public void SmsAndCall_ThroughModem_AndIncomingSmsRoutedToUser()
        {
            using (var modem = new GSMModemStubServer())
            using (var server = new RunningServer())
            {
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                ada.SetSetting("GSMNumber", "+15550100123");
                NodeHost messaging = server.Root.MessagesHost;
                messaging.SetSetting("COMPort", modem.SlavePath, false);
                messaging.SetSetting("EnableGSM", true);

                // Connected must come true before any SMS is sent.
                Assert.True(RunningServer.WaitFor(() => (bool)messaging.GetValue("Connected")), "modem not connected: " + string.Join(" | ", modem.Commands));
                Assert.True(RunningServer.WaitFor(() => (int)messaging.GetValue("SignalStrength") == 67), "no signal strength"); // +CSQ: 20 of 30

                ada.CallFunction("SendSMS", new CMString("Water leak in the cellar."));
                Assert.True(modem.SentSms.TryTake(out var sms, 30000), "no SMS: " + string.Join(" | ", modem.Commands));
                // The SMS goes to the user's GSMNumber with the text unchanged.
                Assert.Equal(("+15550100123", "Water leak in the cellar."), sms);

                // A text from the user's own number is routed to that user.
                modem.ReceiveSms("+15550100123", "Heating ON");
                // (LastIncomingMessage is set last, after the user's ReceivedSMS)
                Assert.True(RunningServer.WaitFor(() => (string)messaging.GetValue("LastIncomingMessage") == "Heating ON"), "SMS not received: " + string.Join(" | ", modem.Commands));
                // The user's ReceivedSMS holds the text in lower case, so "Heating ON" becomes
                // "heating on".
                Assert.Equal("heating on", ada.GetValue("ReceivedSMS"));
                // The read message must then be deleted on the modem with AT+CMGD=1.
                Assert.True(RunningServer.WaitFor(() => modem.Commands.Contains("AT+CMGD=1")), "read SMS not deleted");

                messaging.CallFunction("MakeCall", "+15550100123");
                Assert.True(modem.Calls.TryTake(out string number, 30000), "no call: " + string.Join(" | ", modem.Commands));
                Assert.Equal("+15550100123", number);
            }
        }

        private static void UseSmtp(NodeHost messaging, SmtpStubServer smtp)
        {
            messaging.SetSetting("EnableEmail", true);
            messaging.SetSetting("SMTPServer", "127.0.0.1");
            messaging.SetSetting("SMTPPort", smtp.Port);
            messaging.SetSetting("UseTLS", false);
            messaging.SetSetting("MailFrom", "bos@example.com");
        }
    }
}
