/*
 * Sends an email directly over SMTP, using the server, port, credentials, TLS flag and sender
 * taken from the Messaging object given at construction. The Messaging passed to SendAsync is used
 * only for the LogSentMessages check. Success returns a result with true and an empty status; any
 * exception goes to the construction-time Messaging's DeviceException and the method returns null.
 */
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using BOSCloud.Data;
using BOSCommon.Log.Common;
using BOSCommon.Node.Common;

namespace DorroFen.Drivers.Common
{
    public class SMTPQueueObject : MessageQueueObject
    {
        public string? Subject { get; set; }
        public Messaging Messaging { get; }

        public SMTPQueueObject(Messaging messaging, string address, string subject, string message)
        {
            Address = address;
            Messaging = messaging;
            Subject = subject;
            Message = message;
        }

        public override async Task<SendMessageResult?> SendAsync(NodeHost host, Messaging messaging)
        {
            var messageBody = Message;
            try
            {
                // SmtpClient.Timeout is in milliseconds, so a send gives up after 15 seconds; the
                // client is disposed when the block exits.
                using (var smtpClient = new SmtpClient(Messaging.SMTPServer, Messaging.SMTPPort)
                {
                    Timeout = 15 * 1000
                })
                {
                    // Credentials are set only when a username is configured; otherwise the client
                    // sends without explicit credentials.
                    if (!string.IsNullOrEmpty(Messaging.SMTPUsername))
                        smtpClient.Credentials = new NetworkCredential(Messaging.SMTPUsername, Messaging.SMTPPassword);

                    smtpClient.EnableSsl = Messaging.UseTLS;

                    var m = new MailAddress(Messaging.MailFrom, Messaging.DisplayName);

                    // The body is treated as HTML when it contains anything shaped like a tag, for
                    // example "Hi <b>there</b>"; "a < b" has no closing '>' and stays plain text.
                    var mailMessage = new MailMessage
                    {
                        IsBodyHtml = Regex.Match(messageBody, @".*\<[^>]+>.*").Success,
                        From = m
                    };
                    mailMessage.To.Add(Address);
                    mailMessage.Subject = Subject;
                    mailMessage.Body = messageBody;

                    await smtpClient.SendMailAsync(mailMessage);
                    // MessageSender awaits each item in turn, so this pause holds back the next
                    // queued message by one second.
                    await Task.Delay(1000);

                    if (messaging.LogSentMessages)
                    {
                        host.Message(MessageType.Informational, $"[EmailMessage]: {Address} - {Subject} - {Message}");
                    }

                    return new SendMessageResult(true, "");
                }
            }
            catch (Exception exc)
            {
                Messaging.DeviceException("Error sending SMTP email.", exc);
            }

            return null;
        }
    }
}
