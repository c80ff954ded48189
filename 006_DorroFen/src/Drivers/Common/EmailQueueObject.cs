/*
 * Queued email that goes through the server's email call rather than a direct SMTP connection;
 * SendAsync may log the outcome and returns the server's result. Any exception is reported to the
 * host and becomes a null result.
 */
using BOSCloud.Data;
using BOSCommon.Log.Common;
using BOSCommon.Node.Common;

namespace DorroFen.Drivers.Common
{
    public class EmailQueueObject : MessageQueueObject
    {
        public EmailQueueObject(string address, string subject, string message)
        {
            Address = address;
            Subject = subject;
            Message = message;
        }

        public string Subject { get; set; }

        public override async Task<SendMessageResult?> SendAsync(NodeHost host, Messaging messaging)
        {
            try
            {
                var d = await host.Server.SendEmailAsync(Address, Subject, Message);
                
                if (messaging.LogSentMessages)
                {
                    // Unlike the push objects, the error line carries no status from the result.
                    if (d.Success)
                        host.Message(MessageType.Informational, $"[EmailMessage]: {Address} - {Subject} - {Message}");
                    else
                        host.Message(MessageType.Error, $"Error sending Email: {Address} - {Subject} - {Message}");
                }
                
                return d;
            }
            catch (Exception exc)
            {
                host.Exception("Send email error.", exc);
            }

            return null;
        }
    }
}
