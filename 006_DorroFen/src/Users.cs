/*
 * A node whose children are User accounts; most of its functions broadcast a message, sound,
 * speech or panel by calling the same method on each child User. It also sends the server a list
 * of each user's Alexa and Google Home access, and routes Alexa reports and Google Home connection
 * state by user e-mail. E-mail, SMS and calls are forwarded to the Messaging object on
 * MessagesHost, and incoming GSM texts go to users with the matching number. Two hidden validator
 * queries check user names and enabled administrators.
 */
using ObdaLio.Helpers.Common;
using BOSCloud;
using BOSCloud.Data;
using BOSCommon;
using BOSCommon.Client.Actions;
using BOSCommon.Common;
using BOSCommon.Data;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using System.Runtime.Serialization;

namespace DorroFen
{
    [Serializable()]
    [NodeInfo(DisplayName = "Users",
     Info = "Contains building user accounts.",
     Icon = "Users.svg",
     SystemNode = true)]
    public class Users : NodeBase
    {
        public Users() : base()
        {

        }

        public Users(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            
        }

        /// <summary>
        /// Pass-through to Host.MessagesHost; the gateway methods below read their Messaging object
        /// from it.
        /// </summary>
        public NodeHost MessagesHost
        {
            get
            {
                return Host.MessagesHost;
            }
        }

        //#####################################################################################
        #region Messages

        /// <summary>
        /// Sends Alert notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Alert", Description = "Send alert message to all users in the folder.")]
        public void SendAlert(CMString message)
        {
            // Calls each child User in turn with no exception handling, so an exception from one
            // user stops delivery to the users after it.
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendAlert(message);
            }
        }

        /// <summary>
        /// Sends event notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Event", Description = "Send event message to all users in the folder.")]
        public void SendEvent(CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendEvent(message);
            }
        }

        /// <summary>
        /// Sends Event Message
        /// </summary>
        [NodeFunction(DisplayName = "Send Event Message", Description = "Send alert message to user.")]
        public void SendEventMessage(EventType type, CMString subject, ImageReference image, CMString message, PlaySound sound, CMString ttsText, int ttsDelay, Guid eventId = default(Guid), bool acknowledgmentRequired = false)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                // eventId defaults to Guid.Empty and is passed unchanged to every user, so all
                // recipients share the same id.
                user.SendEventMessage(type, subject, image, message, sound, ttsText, ttsDelay, eventId, acknowledgmentRequired);
            }
        }

        /// <summary>
        /// Sends email notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Email", Description = "Send email message to all users in the folder.")]
        public void SendEmail(CMString subject, CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendEmail(subject, message);
            }
        }

        /// <summary>
        /// Sends SMS notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send SMS", Description = "Send SMS message to all users in the folder.")]
        public void SendSMS(CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendSMS(message);
            }
        }

        /// <summary>
        /// Sends Push notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Push", Description = "Send Push notification to all users in the folder.")]
        public void SendPush(CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendPush(message);
            }
        }

        /// <summary>
        /// Sends Alert Push notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Alert Push", Description = "Send alert push notification to all users in the folder.")]
        public void SendAlertPush(CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendAlertPush(message);
            }
        }

        /// <summary>
        /// Sends Critical Push notification to all user.
        /// </summary>
        [NodeFunction(DisplayName = "Send Critical Push", Description = "Send Critical push notification to all users in the folder.")]
        public void SendCriticalPush(CMString message)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendCriticalPush(message);
            }
        }

        /// <summary>
        /// Play sound on all clients where user is logged in.
        /// </summary>
        [NodeFunction(DisplayName = "Play Sound", Description = "Plays audio file on all user accounts and connected client devices.")]
        public void PlaySound(PlaySound sound)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.PlaySound(sound);
            }
        }

        [NodeFunction(DisplayName = "Speak Text", Description = "Starts text to speech on all user accounts and connected client devices.")]
        public void SpeakText(CMString text)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SpeakText(text);
            }
        }

        /// <summary>
        /// Show Panel on all clients where user is logged in.
        /// </summary>
        [NodeFunction(DisplayName = "Show Panel", Description = "Shows a theme panel on all user accounts and connected client devices.")]
        public void ShowPanel(ThemePanelReference panelPath)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.ShowPanel(panelPath);
            }
        }

        [NodeFunction(DisplayName = "Sync API Access", Description = "Synchronise API access (such as Google Home, Alexa, etc.) with cloud, so that users could have access and link their accounts.")]
        public void SyncAPIAccess()
        {
            // Builds one entry per user and assistant. Users with a blank e-mail are skipped, and
            // a user with both Alexa and Google Home access yields two entries, each with the
            // lower-cased e-mail and the referenced group's Name.
            List<ApiAccess> apiAccessItems = [];
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                if (!string.IsNullOrWhiteSpace(user.EmailAddress))
                {
                    if (user.AccessAlexa.ReferencedHost != null)
                    {
                        apiAccessItems.Add(new ApiAccess() { EmailNormalized = user.EmailAddress.ToLower(), GroupName = user.AccessAlexa.ReferencedHost.Name, Type = ApiType.Alexa });
                    }
                    if (user.AccessGoogleHome.ReferencedHost != null)
                    {
                        apiAccessItems.Add(new ApiAccess() { EmailNormalized = user.EmailAddress.ToLower(), GroupName = user.AccessGoogleHome.ReferencedHost.Name, Type = ApiType.GoogleHome});
                    }
                }
            }

            try
            {
                // Blocks on the async server call; GetAwaiter().GetResult() rethrows the original
                // exception, which the catch below logs with its full text. The list is sent even
                // when it is empty.
                var syncResult = Host.Server.SyncAPIAccessesAsync(apiAccessItems).GetAwaiter().GetResult();
                if (syncResult.Success)
                {
                    Host.Server.LogDeviceMessage(MessageType.Information, string.Empty, "General\\Users", "API Access synchronization successful.");
                }
                else
                {
                    Host.Server.LogDeviceMessage(MessageType.Error, string.Empty, "General\\Users", "API Access synchronization failed. " + syncResult.Status);
                }
            }
            catch (Exception ex)
            {
                Host.Server.LogDeviceMessage(MessageType.Exception, string.Empty, "General\\Users", "API Access synchronization exception: " + ex);
            }
        }
        #endregion

        //#####################################################################################
        #region External API

        [NodeFunction(Hidden = true)]
        public void SendAlexaReport(Report report)
        {
            // This first pass only decides whether any user has an e-mail and Alexa access. It
            // runs outside the try, so its exceptions reach the caller.
            var ok = false;
            foreach (var user in Host!.GetChildrensNodeObjectsOfType<User>())
            {
                if (!string.IsNullOrWhiteSpace(user.EmailAddress) && !user.AccessAlexa.IsEmpty())
                {
                    ok= true;
                    break;
                }
            }
            try
            {
                if (!ok) {
                    // With no such user, the report is sent without a recipient.
                    report.SendReport();
                    return;
                }
                foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
                {
                    // Otherwise the report goes to each user whose Alexa group path equals the
                    // parent path of the report endpoint's host; if none match, nothing is sent.
                    // Any exception ends the loop and is dropped by the empty catch.
                    if (!string.IsNullOrWhiteSpace(user.EmailAddress) && !user.AccessAlexa.IsEmpty() && user.AccessAlexa.ReferencedHost.Path == report.Endpoint.Host.Parent.Path)
                    {
                        report.SendReport(user.EmailAddress);
                    }
                }            
            }
            catch
            {
            }
        }

        [NodeFunction(Hidden = true)]
        public void GoogleHomeAPISetConnectedStatus(string email, bool connected)
        {
            // Matches the e-mail case-insensitively by lower-casing both sides and takes the first
            // user found; an unknown address changes nothing.
            User user = Host!.GetChildrensNodeObjectsOfType<User>().FirstOrDefault(x => x.EmailAddress != null && x.EmailAddress.ToLower() == email.ToLower());
            if (user == null)
            {
                return;
            }
            user.GoogleHomeAPIConnected = connected;
        }       

        [NodeFunction(Hidden = true)]
        public List<string> GetUserEmailsByGoogleHomeDevicesPath(string devicesPath)
        {
            // Returns lower-cased e-mails of users whose Google Home group path equals devicesPath
            // and whose connected flag was set through GoogleHomeAPISetConnectedStatus.
            return Host.GetChildrensNodeObjectsOfType<User>().Where(x => x.AccessGoogleHome.ReferencedHost != null && x.AccessGoogleHome.ReferencedHost.Path == devicesPath && x.GoogleHomeAPIConnected).ToList().Select(x => x.EmailAddress.ToLower()).ToList();
        }

        #endregion

        //#####################################################################################
        #region Messaging gateway

        /// <summary>
        /// Sends e-mail message using messaging gateway.
        /// </summary>
        /// <param name="email">E-mail</param>
        /// <param name="subject">Message subject</param>
        /// <param name="message">Message text</param>
        public void SendEmailThroughGateway(string email, string subject, string message)
        {
            ((Messaging?)MessagesHost?.NodeObject)?.SendEmail(email, subject, message);
        }

        /// <summary>
        /// As with SendEmailThroughGateway, a null MessagesHost or node object makes the call do
        /// nothing. A node object that is not Messaging makes the cast throw InvalidCastException.
        /// </summary>
        public void SendSMSThroughGateway(string smsnumber, string message)
        {
            ((Messaging?)MessagesHost?.NodeObject)?.SendSMS(smsnumber, message);
        }

        public void CallUserThroughGateway(string smsnumber)
        {
            ((Messaging?)MessagesHost?.NodeObject)?.MakeCall(smsnumber);
        } 

        /// <summary>
        /// Hands the whole number list to the gateway in a single MakeCall.
        /// </summary>
        public void CallMultipleUserThroughGateway(List<string> userNumbers)
        {
            ((Messaging?)MessagesHost?.NodeObject)?.MakeCall(userNumbers);
        }

        #endregion

        public List<User> GetAllUsers()
        {
            // Returns a new list, so adding to or removing from it does not change the child
            // nodes.
            return Host.GetChildrensNodeObjectsOfType<User>().ToList();
        }

        public void SendReport(string subject, string message ,DateTime startTime, DateTime endTime ,StatisticsData statValues)
        {
            foreach (var user in Host.GetChildrensNodeObjectsOfType<User>())
            {
                user.SendReport(subject, message,startTime,endTime, statValues);
            }
        }

        public void OnGSMModemIncomingSMS(string number, string text)
        {
            foreach (var user in Host!.GetChildrensNodeObjectsOfType<User>())
            {
                // Compares the sender number to GSMNumber exactly, with no normalising; every user
                // sharing that number gets the text.
                if (user.GSMNumber == number)
                {
                    user.IncommingSMS(text);
                }
            }
        }

        [NodeFunction(Hidden = true)]
        public bool UserNameExists(string path, string name)
        {
            // Reads UsersHost rather than Host, skips the user at path (the one being edited) and
            // compares names case-sensitively. True means another user already has the name.
            return Host.UsersHost!.GetChildrensNodeObjectsOfType<User>().Any(x => x.Username == name && x.Host!.Path != path);
        }

        [NodeFunction(Hidden = true)]
        public bool AdministratorExistsEnabledValidator(string path)
        {
            // True when some other enabled Administrator exists. Remote support accounts are left
            // out because OnInit makes them Administrator and they are enabled only while remote
            // support is active.
            return Host.UsersHost!.GetChildrensNodeObjectsOfType<User>().Where(x => !(x is UserRemoteSupport) && x.Host!.Path != path).Any(x => x.Privileges == UserType.Administrator && x.Enabled);
        }
    }
}
