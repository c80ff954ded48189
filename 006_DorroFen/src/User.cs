/*
 * Models a system user as a node that holds login credentials (hashed with ASP.NET Core Identity's
 * PasswordHasher), profile data, a language-and-region Culture, and a capped in-memory list of
 * alerts, internal mail and events. Every message ends in DeliverEvent, which appends to that list
 * by copying and swapping it under _eventsLock, then forwards alerts by email and SMS through the
 * parent Users node and as push notifications to child client nodes. Client logins become child
 * device nodes through SetClientDevice. Short-lived client actions such as sounds, speech and
 * panels are queued with timestamps and pulled by polling GetClientActions. OnInit must run before
 * any messaging, because it sets _parentFolder, creates the action queue and restores the saved
 * events that the send and delivery paths use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Client.Actions;
using TelvaZo.Nodes;
using BOSCommon.Data;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Translations;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using DorroFen.ClientDevices;
using DorroFen.Helpers;
using BOSCommon.Services.Params;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using System.Linq;
using Microsoft.AspNetCore.Identity;
using SollaRex.Common.Helpers;
using System.Collections.Concurrent;
using BOSCommon.Common;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "User", 
                Icon = "User.svg",
                Info = "Contains information about a system user.",
                Parents = "DorroFen.Users, DorroFen",
                Controls = "TelvaZo.Controls.User, TelvaZo", //Editor
                ConfigStrip = "General.Config.UserStrip", //Editor
                NodeIcon = true)]
    public class User : NodeBase
    {
        /// <summary>
        /// Nearest Users ancestor, found in OnInit. Every email and SMS send goes through it, so
        /// those paths depend on OnInit having run first.
        /// </summary>
        private Users _parentFolder;
        /// <summary>
        /// Copy of Host.Path taken at the end of OnInit. UserPath falls back to it whenever Host is
        /// null.
        /// </summary>
        private string _userPath;

        /// <summary>
        /// Page size shared by GetLogMessagesJS, which passes it as the log filter limit, and
        /// GetTimeline, which uses it as the slice length.
        /// </summary>
        private const int _displayRows = 50;
        /// <summary>
        /// Cap used by DeliverEvent. When an append brings the list to 1000 entries, the oldest is
        /// dropped, so the list tops out at 999.
        /// </summary>
        private const int maxMessages = 1000;

        /// <summary>
        /// Actions queued for connected clients, each with the time it was queued. OnInit creates
        /// the list empty, and SetClientAction prunes entries older than one minute.
        /// </summary>
        private List<ActionAndTime> _clientActions;
        private bool _enabled;
        private UserType _privileges;
        private string _username;
        private string _password;
        private bool _passwordWarning;
        private NodeReference _theme;
        private bool _restoreLastView;
        private bool _enableDevices;
        private ImageReference _image;
        private string _firstName;
        private string _lastName;
        private string _emailAddress;
        private bool _emailPrompt;
        private string _gsmNumber;
        private CultureInfo _culture;
        private NodeReference _accessAlexa;
        private NodeReference _accessGoogleHome;
        private Event _lastEvent;
        private List<Event> _events;
        private bool _googleHomeAPIConnected;
        private DevicesLog _lastServerMessage;
        private int _newErrorMessages;

        [Browsable(false)]
        public List<ActionAndTime> ClientActions
        {
            get => _clientActions;
            set
            {
                _clientActions = value;
                OnPropertyChanged("ClientActions");
            }
        }

        /// <summary>
        /// Covers every ClientDevice anywhere below this user's node, not only direct children,
        /// unlike the send methods, which walk children only.
        /// </summary>
        public IEnumerable<ClientDevice> ClientDevices => Host.GetDescendantsNodeObjectsOfType<ClientDevice>();

        /// <summary>
        /// Holds the last text passed to IncommingSMS, already lowercased.
        /// </summary>
        private string _receivedSMS = "";
        /// <summary>
        /// Guards every swap of the _events reference in the Events setter, DeliverEvent and
        /// ClearEvents. Readers such as NewMail and GetTimeline enumerate whichever list is current
        /// without taking the lock.
        /// </summary>
        private readonly object _eventsLock = new object();

        #region Constructor & Destructor
        public User()
        {

        }

        /// <summary>
        /// Deserialization constructor; it hands all work to the base constructor.
        /// </summary>
        public User(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        /// <summary>
        /// Defaults for a newly created user. Setting LanguageEnglishName gives Culture its first
        /// value: "English" is resolved to a neutral code plus its default region. The password
        /// starts as the hash of "Pass", matching the default named in the Password setting. The
        /// account starts enabled with Administrator privileges.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Enabled = true;
            LanguageEnglishName = "English";
            Theme = new NodeReference();
            RestoreLastView = false;
            AccessAlexa = new NodeReference();
            AccessGoogleHome = new NodeReference();
            Events = new List<Event>();
            Username = "";
            this.SetPasswordFromUnhashed("Pass");
            Privileges = UserType.Administrator;
            EnableDevices = true;
            Image = new ImageReference();
            GoogleHomeAPIConnected = false;
            PasswordWarning = true;
            EmailPrompt = true;
        }
        #endregion Constructor & Destructor

        #region Public properties

        /// <summary>
        /// With FirstName "Ann", LastName "Lee" and path P, the result is "Ann Lee (P)". With no
        /// first name, only the path is returned.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(FirstName))
            {
                return DisplayName + " (" + UserPath + ")";
            }

            return UserPath;
        }

        /// <summary>
        /// Without a first name the node name is used, even if LastName is set. FirstName "Ann"
        /// with a null LastName gives "Ann ", which TrimEnd reduces to "Ann".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (String.IsNullOrEmpty(FirstName)) return Host.Name;
                else return (FirstName + " " + LastName).TrimEnd(' ');
            }
        }

        /// <summary>
        /// Reads the live node path while attached and otherwise the value cached in OnInit, so
        /// display code still gets a path when Host is null.
        /// </summary>
        public string UserPath
        {
            get
            {
                if (Host == null) return _userPath;
                else return Host.Path;
            }
        }

        /// <summary>
        /// These flags have no backing field. The EmailAddress and GSMNumber setters raise change
        /// notifications for them so bound views refresh.
        /// </summary>
        public bool ForwardAlertsToEmailAddress
        {
            get
            {
                return !string.IsNullOrEmpty(EmailAddress);
            }
        }

        public bool ForwardAlertsToSMS
        {
            get
            {
                return !string.IsNullOrEmpty(GSMNumber);
            }
        }

        /// <summary>
        /// Checked by CheckLogin for normal logins, and by ClearUser when it counts the other
        /// enabled administrators.
        /// </summary>
        [NodeSetting(DisplayName = "Enabled", Category = "\t\t\tAuthentication",
            Description = "User account enabled.", Validator = "General.EnabledValidator")]
        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Compared in CheckLogin (for the admin requirement and the bypass flag), in ClearUser,
        /// and in OnServerMessageSend, which records server messages only for Administrator and
        /// SuperUser.
        /// </summary>
        [NodeSetting(DisplayName = "Privileges", Category = "\t\t\tAuthentication", Validator = "General.PrivilegesValidator",
            Description = "Access privileges. Administrator has access to configuration. SuperUser has control over server logs and server updates. User is normal user of the system. Guest can not change authentication parameters.")]
        public virtual UserType Privileges
        {
            get => _privileges;
            set
            {
                _privileges = value;
                OnPropertyChanged("Privileges");
            }
        }

        /// <summary>
        /// Compared exactly and case-sensitively against the login name in CheckLogin. ChangeLogin,
        /// SetUserDetailsClient and SetUserAndSendEmail replace it only after a uniqueness check
        /// through the Users node.
        /// </summary>
        [NodeSetting(DisplayName = "Username", Category = "\t\t\tAuthentication", Description = "Login username.", Validator = "General.UsernameValidator", ReadOnly = true)]
        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        /// <summary>
        /// Stores a PasswordHasher hash, not the plain text. Within this class only the SetPassword
        /// methods write it. An empty value makes CheckLogin reject every login for this user.
        /// </summary>
        [NodeSetting(DisplayName = "Password", Category = "\t\t\tAuthentication",
            Description = "Login password. Default password is 'Pass'.", PasswordField = true, Validator = "General.PasswordValidator", ReadOnly = true, Hidden = true)]
        public string Password
        {
            get => _password;
            protected set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// PasswordHasher salts each hash, so the same password yields a different string on every
        /// call. Stored values can therefore be checked only through VerifyPassword, never compared
        /// directly.
        /// </summary>
        public void SetPasswordFromUnhashed(string unhashedPassword)
        {
            Password = new PasswordHasher<User>().HashPassword(this, unhashedPassword);
        }

        /// <summary>
        /// Stores the value as given, with no check. ClearUser passes an empty string here to make
        /// the account unusable.
        /// </summary>
        public void SetPasswordFromHashed(string hashedPassword)
        {
            Password = hashedPassword;
        }

        /// <summary>
        /// A SuccessRehashNeeded result still counts as a match; it is only logged, and the stored
        /// hash is kept as it was. Any other non-Success result returns false.
        /// </summary>
        public bool VerifyPassword(string password)
        {
            PasswordVerificationResult result = new PasswordHasher<User>().VerifyHashedPassword(this, Password, password);
            if (result == PasswordVerificationResult.Success)
            {
                return true;
            }
            else if (result == PasswordVerificationResult.SuccessRehashNeeded)
            {
                WriteDebug(DebugLogSourceType.Configuration, $"Password rehash needed for user {Username}.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// After conversion, a stored password that does not look like a hash is treated as plain
        /// text and replaced by its hash, so that VerifyPassword can check it from then on.
        /// </summary>
        public override void OnConvert()
        {
            base.OnConvert();

            if (!string.IsNullOrEmpty(Password) && !IsPasswordHash(Password))
            {
                this.SetPasswordFromUnhashed(Password);
            }
        }

        /// <summary>
        /// Heuristic test for PasswordHasher output: the string must be valid Base64, decode to at
        /// least 49 bytes, and start with 0x00 or 0x01, the format marker bytes PasswordHasher
        /// writes. A buffer sized to the string length is always large enough, because Base64
        /// decodes to fewer bytes than characters. "Pass" is valid Base64 but decodes to only 3
        /// bytes, so it is treated as plain text.
        /// </summary>
        private static bool IsPasswordHash(string password)
        {
            // old password handling
            byte[] buffer = new byte[password.Length];
            bool isValidBase64 = Convert.TryFromBase64String(password, buffer, out int byteCount);
            bool result = isValidBase64 && byteCount >= 49;

            if (result)
            {
                result = buffer[0] == 0x00 || buffer[0] == 0x01;
            }

            return result;
        }

        [NodeSetting(DisplayName = "Client Password Prompt", Category = "\t\t\tAuthentication",
            Description = "If enabled, the prompt for changing the default password in a client will be shown.")]
        public bool PasswordWarning
        {
            get => _passwordWarning;
            set
            {
                _passwordWarning = value;
                OnPropertyChanged("PasswordWarning");
            }
        }

        [NodeSetting(DisplayName = "Theme", Category = "Visualization",
            Description = "Default visualization theme.", ObjectReferenceTypeFilter = "TelvaZo.Nodes.MainNode, TelvaZo" /* don't refactor this string*/)]
        public NodeReference Theme
        {
            get => _theme;
            set
            {
                _theme = value;
                OnPropertyChanged("Theme");
            }
        }

        [NodeSetting(DisplayName = "Restore Last View", 
            Category = "Visualization", 
            Description = "Reopen the last view automatically after a reconnect.",
            FilterPropertyName = "Privileges", 
            FilterPropertyValue = UserType.Administrator)]
        public bool RestoreLastView
        {
            get => _restoreLastView;
            set
            {
                _restoreLastView = value;
                OnPropertyChanged("RestoreLastView");
            }
        }

        [NodeSetting(DisplayName = "Enable Devices", Category = "Privileges", Restart = false)]
        public bool EnableDevices
        {
            get => _enableDevices;
            set
            {
                _enableDevices = value;
                OnPropertyChanged("EnableDevices");
            }
        }

        [NodeSetting(DisplayName = "Image", Category = "\tMessaging", Description = "User's photo.", Restart = false)]
        public ImageReference Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Also announces DisplayName, which is built from the first and last names. LastName does
        /// the same.
        /// </summary>
        [NodeSetting(DisplayName = "First Name", Category = "\tMessaging", Description = "User's first name.", Restart = false)]
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;

                OnPropertyChanged("DisplayName");
                OnPropertyChanged("FirstName");
            }
        }

        [NodeSetting(DisplayName = "Last Name", Category = "\tMessaging", Description = "User's last name.", Restart = false)]
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;

                OnPropertyChanged("DisplayName");
                OnPropertyChanged("LastName");
            }
        }

        [NodeSetting(DisplayName = "Email Address", Category = "\tMessaging", 
            Description = "Email address for accepting system messages and password reset. It is also used to identify user for 3rd party API access, such as Google Home or Alexa.",
            Validator = "General.EmailValidator", Restart = false)]
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;

                OnPropertyChanged("ForwardAlertsToEmailAddress");
                OnPropertyChanged("EmailAddress");
            }
        }

        [NodeSetting(DisplayName = "Client Email Address Prompt", Category = "\tMessaging",
            Description = "If enabled, user will be prompted to enter email in Client.")]
        public bool EmailPrompt
        {
            get => _emailPrompt;
            set
            {
                _emailPrompt = value;
                OnPropertyChanged("EmailPrompt");
            }
        }

        [NodeSetting(DisplayName = "GSM Number", Category = "\tMessaging",
            Description = "GSM number for accepting system messages. Use full number format (e.g.: +15550100123).", Restart = false)]
        public string GSMNumber
        {
            get => _gsmNumber;
            set
            {
                _gsmNumber = value;

                OnPropertyChanged("ForwardAlertsToSMS");
                OnPropertyChanged("GSMNumber");
            }
        }

        /// <summary>
        /// Write-only bridge for stored data that still carries an older Region value. It forwards
        /// the region's DisplayName to LanguageEnglishName, which parses it like any other language
        /// name.
        /// </summary>
        [Obsolete("Used in binary deserialization")]
        [NodeSetting(Hidden = true)]
        public Region Language
        {
            set
            {
                LanguageEnglishName = value.DisplayName;
            }
        }

        /// <summary>
        /// The getter reads the parent (neutral) culture, so "en-GB" reports "English". The setter
        /// accepts an English name, native name or two-letter code, looks up a default region in
        /// LanguageDefaultRegions.Map and builds a specific culture from the pair. If either lookup
        /// fails, Culture stays unchanged but the change is still announced.
        /// </summary>
        [NodeSetting(DisplayName = "Language", Category = "\t\tLanguage & Region",
            Description = "Default language.", Editor = "General.TypeEditors.LanguageTypeEditor")] // Editor
        public string LanguageEnglishName
        {
            get { return Culture.Parent.EnglishName; }
            set
            {
                string code = GetLanguageCode(value);
                if (code != null && LanguageDefaultRegions.Map.TryGetValue(code, out string region))
                {
                    Culture = new CultureInfo($"{code}-{region}");
                }
                OnPropertyChanged("LanguageEnglishName");
            }
        }

        [NodeSetting(DisplayName = "Region", Category = "\t\tLanguage & Region",
            Description = "Default region formatting.", Editor = "General.TypeEditors.RegionTypeEditor")] // Editor
        public string RegionEnglishName
        {
            get
            {
                // RegionInfo needs a language-region name, and the language and region setters
                // here always build Culture in that form.
                RegionInfo regionInfo = new RegionInfo(Culture.Name);
                return regionInfo.EnglishName;
            }
            // Keeps the current language and swaps only the region. With Culture "en-US" and the
            // value "United Kingdom", GetRegionCode returns "GB" and Culture becomes "en-GB". An
            // unrecognised name leaves Culture unchanged.
            set
            {
                string code = GetRegionCode(value);

                if (code != null)
                {
                    string languageCode = Culture.TwoLetterISOLanguageName;
                    Culture = new CultureInfo($"{languageCode}-{code}");
                }

                OnPropertyChanged("RegionEnglishName");
            }
        }

        /// <summary>
        /// Single source for both language and region, so setting it announces both derived names
        /// as well as itself.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                OnPropertyChanged("LanguageEnglishName");
                OnPropertyChanged("RegionEnglishName");
                OnPropertyChanged("Culture");
            }
        }

        [NodeSetting(DisplayName = "Alexa", Category = "API Access", Description = "Reference to a group of Alexa endpoints that this user has access to.",
             ObjectReferenceTypeFilter = "ObdaLio.Endpoints, ObdaLio" /* don't refactor this string*/)]
        public NodeReference AccessAlexa
        {
            get => _accessAlexa;
            set
            {
                _accessAlexa = value;
                OnPropertyChanged("AccessAlexa");
            }
        }

        [NodeSetting(DisplayName = "Google Home", Category = "API Access", Description = "Reference to a group of Google Home devices that this user have access to.",
             ObjectReferenceTypeFilter = "SollaRex.Devices, SollaRex" /* don't refactor this string*/)]
        public NodeReference AccessGoogleHome
        {
            get => _accessGoogleHome;
            set
            {
                _accessGoogleHome = value;
                OnPropertyChanged("AccessGoogleHome");
            }
        }

        [NodeValue(DisplayName = "Received SMS", Description = "Received SMS text notification for task triggering. Received text content is converted to lowercase string. Use lowercase string in task trigging condition.", ReadOnly = true)]
        public string ReceivedSMS
        {
            get => _receivedSMS;
            protected set
            {
                _receivedSMS = value;
                OnPropertyChanged("ReceivedSMS");
            }
        }

        [NodeValue(Hidden = true)]
        public Event LastEvent
        {
            get => _lastEvent;
            set
            {
                _lastEvent = value;
                OnPropertyChanged("LastEvent");
            }
        }

        /// <summary>
        /// The list is replaced as a whole rather than changed in place, so a list being enumerated
        /// is never modified. The setter also announces NewMail and NewAlerts, because both are
        /// counted from this list.
        /// </summary>
        [NodeValue(Hidden = true)]
        public List<Event> Events
        {
            get => _events;
            set
            {
                lock (_eventsLock)
                {
                    Volatile.Write(ref _events, value);
                }

                OnPropertyChanged("NewMail");
                OnPropertyChanged("NewAlerts");
                OnPropertyChanged("Events");
            }
        }

        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool GoogleHomeAPIConnected
        {
            get => _googleHomeAPIConnected;
            set
            {
                _googleHomeAPIConnected = value;
                OnPropertyChanged("GoogleHomeAPIConnected");
            }
        }

        /// <summary>
        /// Recounted on every read: unseen Email events, skipping null entries. GetTimeline marks
        /// returned events as seen, which lowers this count.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public int NewMail
        {
            get
            {
                int newMail = 0;

                if (Events != null)
                {
                    foreach (Event evnt in Events)
                    {
                        if (evnt?.MessageType == EventType.Email && evnt.Seen == false)
                        {
                            newMail++;
                        }
                    }
                }

                return newMail;
            }
        }

        /// <summary>
        /// Recounted on every read: unseen Alert and AlertCritical events, skipping null entries.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public int NewAlerts
        {
            get
            {
                int newAlerts = 0;

                if (Events != null)
                {
                    foreach (Event evnt in Events)
                    {
                        if (evnt != null && (evnt.MessageType == EventType.Alert || evnt.MessageType == EventType.AlertCritical) && evnt.Seen == false)
                        {
                            newAlerts++;
                        }
                    }
                }

                return newAlerts;
            }
        }

        /// <summary>
        /// Keeps non-null events that require acknowledgment and are not yet acknowledged. Ordering
        /// by "is not critical" sorts false first, so critical alerts lead, and each group is
        /// listed newest first.
        /// </summary>
        public List<Event> GetUnacknowledgedAlerts()
        {
            return Events.Where(e => e is { AcknowledgmentRequired: true, Acknowledged: false })
                .OrderBy(e => e.MessageType != EventType.AlertCritical)
                .ThenByDescending(e => e.Time)
                .ToList();
        }

        [NodeFunction(Hidden = true)]
        public void SetLanguageFromString(string languageNativeName)
        {
            try
            {
                CultureInfo foundCulture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).Single(
                   c => String.Equals(c.NativeName, languageNativeName, StringComparison.OrdinalIgnoreCase));

                LanguageEnglishName = foundCulture.EnglishName;
            }
            catch (CultureNotFoundException)
            {
                LanguageEnglishName = "English";
            }
        }

        [NodeFunction(Hidden = true)]
        public static List<string> GetAvailableRegionsString(string language)
        {
            // Never returns null: a null result from AvailableLanguages becomes an empty list.
            return AvailableLanguages.GetAvailableRegionsString(language) ?? new List<string>();
        }

        [NodeFunction(Hidden = true)]
        public void SetRegionFromString(string regionNativeName)
        {
            try
            {
                RegionInfo foundRegion =
                    CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                        .Select(c => new RegionInfo(c.Name))
                        .Single(r => string.Equals(r.NativeName, regionNativeName, StringComparison.OrdinalIgnoreCase));

                RegionEnglishName = foundRegion.EnglishName;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists every other user in the Users node as display name, path and image web path for a
        /// client. The image is null when the user has no image reference.
        /// </summary>
        public List<UserPathInfo> GetAllUserPaths()
        {
            return Host.UsersHost.GetChildrensNodeObjectsOfType<User>().Where(t => t != this).Select(usr => new UserPathInfo
            {
                DisplayName = usr.DisplayName,
                UserPath = usr.UserPath,
                Image = usr.Image?.WebPath,
            }).ToList();
        }

        /// <summary>
        /// Called when SMS text is received.
        /// Convert to lowercase string before setting ReceivedSMS.
        /// </summary>
        /// <param name="text"></param>
        public void IncommingSMS(string text)
        {
            ReceivedSMS = text.ToLower();
        }

        [NodeFunction(Hidden = true)]
        public UserData GetUserData()
        {
            UserData userData = new UserData
            {
                UserType = (int)Privileges,
                UserPath = UserPath,
                Username = Username,
                FirstName = FirstName,
                LastName = LastName,
                Image = Image,
                GSMNumber = GSMNumber,
                EmailAddress = EmailAddress,
                AvailableLanguages = AvailableLanguages.GetAvailableLanguagesString(),
                AvailableRegions = AvailableLanguages.GetAvailableRegionsString(Culture.Parent.NativeName),
                CurrentLanguage = Culture.Parent.NativeName,
                CurrentRegion = new RegionInfo(Culture.Name).NativeName
            };

            string currentDevice = Host.Server.GetCurrentDeviceName();
            if (!String.IsNullOrEmpty(currentDevice))
            {
                ClientDevicePush clientDevice = Host.GetNode(currentDevice)?.NodeObject as ClientDevicePush;

                if (clientDevice != null)
                {
                    userData.ForwardAlert = clientDevice.ForwardAlert;
                    userData.ForwardEvent = clientDevice.ForwardEvent;
                    userData.EnablePush = clientDevice.EnablePush;
                }
            }

            return userData;
        }

        [NodeFunction(Hidden = true)]
        public void SendMessage(string subject, string message, string from, object[] recipients)
        {
            if (Host.MessagesHost?.NodeObject is not Messaging { EnableInternalMail: true })
            {
                return;
            }

            // Converts bare LF line endings to CRLF, but only when the text contains no CRLF at
            // all. Text that mixes both is left as it is.
            if (!message.Contains("\r\n") && message.Contains("\n"))
            {
                message = message.Replace("\n", "\r\n");
            }

            Event mail = new Event
            {
                MessageType = EventType.Email,
                Image = Image.WebPath,
                Subject = subject,
                Message = message,
                From = UserPath,
                FromDisplay = DisplayName,
                FromEmail = EmailAddress,
                Time = DateTime.Now
            };

            Event evnt = (Event) mail.GetObjectClone();

            List<string> validUsers = new List<string>();
            if (recipients.Length > 0)
            {
                string receiverInfo = "";
                // Recipients are object paths. Paths that resolve to nothing are dropped without
                // notice, and only resolved users are named in To.
                foreach (string recipient in recipients)
                {
                    User usr = (User)Host.MainNode.GetObject(recipient);
                    if (usr != null)
                    {
                        validUsers.Add(recipient);
                        receiverInfo += $"{usr.DisplayName}; ";
                    }
                }

                if (validUsers.Count >= 1)
                {
                    // Trims the trailing "; ", so "Ann; Bob; " becomes "Ann; Bob". With no valid
                    // recipients, To stays empty and nobody receives the mail.
                    receiverInfo = receiverInfo.Remove(receiverInfo.Length - 2);
                }

                mail.To = receiverInfo;

                foreach (string rec in validUsers)
                {
                    User usr = (User)Host.MainNode.GetObject(rec);

                    // Every recipient is handed the same cloned Event instance.
                    usr?.MessageReceived(evnt);
                }
            }
            else
            {
                mail.To = "Everyone";

                //Send to all
                foreach (User user in Host.UsersHost.GetChildrensNodeObjectsOfType<User>())
                {
                    if (user != this)
                    {
                        user.MessageReceived(evnt);
                    }
                }
            }

            mail.Seen = true;

            DeliverEvent(mail);
        }

        /// <summary>
        /// A recipient takes the same append-and-forward path as any other event, so alerts would
        /// forward but mail only updates the list and NewMail.
        /// </summary>
        private void MessageReceived(Event internalMail)
        {
            DeliverEvent(internalMail);
        }

        [NodeFunction(DisplayName = "Send Alert", Description = "Send alert message to user.")]
        public void SendAlert(CMString message)
        {
            Event mbi = new Event
            {
                Subject = Translator.Translate("Alert", Culture),
                MessageType = EventType.Alert,
                Message = message.GetTranslatedString(Culture)
            };

            DeliverEvent(mbi);
        }

        [NodeFunction(DisplayName = "Send Critical Alert", Description = "Send critical alert message to user.")]
        public void SendCriticalAlert(CMString message)
        {
            Event mbi = new Event
            {
                Subject = Translator.Translate("CriticalAlert", Culture),
                MessageType = EventType.AlertCritical,
                Message = message.GetTranslatedString(Culture)
            };

            DeliverEvent(mbi);
        }

        [NodeFunction(Hidden = true, DisplayName = "Send Alert Message", Description = "Send alert message to user.")]
        public void SendAlertMessage(CMString subject, ImageReference image, CMString message, PlaySound sound, CMString ttsText, int ttsDelay, Guid eventId = default, bool acknowledgmentRequired = false)
        {
            Event mbi = new Event
            {
                Id = eventId == default ? Guid.NewGuid() : eventId,
                AcknowledgmentRequired = acknowledgmentRequired,
                MessageType = EventType.Alert,
                Image = image.WebPath,
                Subject = subject.GetTranslatedString(Culture),
                Message = message.GetTranslatedString(Culture),
                TTSText = ttsText.GetTranslatedString(Culture),
                Sound = sound.Sound,
                TTSDelay = ttsDelay
            };

            DeliverEvent(mbi);
        }

        [NodeFunction(DisplayName = "Send Event", Description = "Send event message to user.")]
        public void SendEvent(CMString message)
        {
            Event mbi = new Event
            {
                Subject = Translator.Translate("Event", Culture),
                Message = message.GetTranslatedString(Culture),
                Time = DateTime.Now
            };

            DeliverEvent(mbi);
        }

        [NodeFunction(DisplayName = "Send Event Message",Description = "Send event message to user.")]
        public void SendEventMessage(EventType type, CMString subject, ImageReference image, CMString message, PlaySound sound, CMString ttsText, int ttsDelay, Guid eventId = default, bool acknowledgmentRequired = false)
        {
            Event mbi = new Event
            {
                Id = eventId == default ? Guid.NewGuid() : eventId,
                AcknowledgmentRequired = acknowledgmentRequired,
                MessageType = type,
                Image = image.WebPath,
                Subject = subject.GetTranslatedString(Culture),
                Message = message.GetTranslatedString(Culture),
                TTSText = ttsText.GetTranslatedString(Culture),
                Sound = sound.Sound,
                TTSDelay = ttsDelay
            };

            DeliverEvent(mbi);
        }

        /// <summary>
        /// Central delivery path for every event of this user. The list is copied, extended and
        /// swapped in under the lock, so readers enumerating the old list are never disturbed.
        /// Alerts then go out on every configured channel: email (critical or normal template), SMS
        /// through the Users node, and notifications to Android and iOS client nodes directly under
        /// this user.
        /// </summary>
        private void DeliverEvent(Event mbi)
        {
            LastEvent = mbi;

            lock (_eventsLock)
            {
                var newEvents = new List<Event>(_events);
                newEvents.Add(mbi);
                // With 999 entries, adding one makes 1000, which meets maxMessages, so the oldest
                // entry is removed and 999 remain.
                if (newEvents.Count >= maxMessages)
                {
                    newEvents.RemoveAt(0);
                }

                Volatile.Write(ref _events, newEvents);
            }

            // A forced notification is needed because the swap above bypassed the Events setter.
            Host.ForcePropertyChange("Events");

            if (mbi.MessageType == EventType.Alert || mbi.MessageType == EventType.AlertCritical)
            {
                Host.ForcePropertyChange("NewAlerts");

                if (ForwardAlertsToEmailAddress)
                {
                    string body = mbi.MessageType == EventType.AlertCritical
                        ? EmailGenerator.GenerateCriticalAlertEmail(mbi.Subject, mbi.Message, Host.Server.License.ServerName)
                        : EmailGenerator.GenerateAlertEmail(mbi.Subject, mbi.Message, Host.Server.License.ServerName);

                    SendEmail(mbi.Subject, body);
                }

                if (ForwardAlertsToSMS && !string.IsNullOrEmpty(GSMNumber))
                {
                    _parentFolder.SendSMSThroughGateway(GSMNumber, mbi.Message);
                }

                // Only direct child client nodes are notified. ClientDevices, by contrast, also
                // includes deeper descendants.
                foreach (AndroidClient droid in Host.GetChildrensNodeObjectsOfType<AndroidClient>())
                {
                    if (mbi.MessageType == EventType.AlertCritical)
                        droid.SendCriticalNotification(mbi.Message);
                    else
                        droid.SendAlertNotification(mbi.Message);
                }

                foreach (iOSClient iOS in Host.GetChildrensNodeObjectsOfType<iOSClient>())
                {
                    if (mbi.MessageType == EventType.AlertCritical)
                        iOS.SendCriticalNotification(mbi.Message);
                    else
                        iOS.SendAlertNotification(mbi.Message);
                }
            }
            else if (mbi.MessageType == EventType.Email)
            {
                Host.ForcePropertyChange("NewMail");
            }
        }

        [NodeFunction(DisplayName = "Send Email", Description = "Send email message to user.")]
        public void SendEmail(CMString subject, CMString message)
        {
            string messageString = message.GetTranslatedString(Culture);
            string subjectString = subject.GetTranslatedString(Culture);

            if (!string.IsNullOrEmpty(EmailAddress))
            {
                _parentFolder.SendEmailThroughGateway(EmailAddress, subjectString, messageString);
            }
        }

        /// <summary>
        /// Overload for strings that are already built, such as the HTML bodies from DeliverEvent
        /// and SendReport.
        /// </summary>
        private void SendEmail(string subject, string content)
        {
            if (!string.IsNullOrEmpty(EmailAddress))
            {
                _parentFolder.SendEmailThroughGateway(EmailAddress, subject, content);
            }
        }

        [NodeFunction(DisplayName = "Send SMS", Description = "Send sms message to user.")]
        public void SendSMS(CMString message)
        {
            string messageString = message.GetTranslatedString(Culture);

            if (!string.IsNullOrEmpty(GSMNumber))
            {
                _parentFolder.SendSMSThroughGateway(GSMNumber, messageString);
            }
        }

        [NodeFunction(DisplayName = "Send Push", Description = "Send push notification to user's iOS and Android devices.")]
        public void SendPush(CMString message)
        {
            string messageString = message.GetTranslatedString(Culture);

            foreach (ClientDevice device in Host.GetChildrensNodeObjectsOfType<ClientDevice>())
            {
                if (device is AndroidClient surfDroid)
                {
                    surfDroid.SendNotification(messageString);
                }

                if (device is iOSClient iPhone)
                {
                    iPhone.SendNotification(messageString);
                }
            }
        }

        [NodeFunction(DisplayName = "Send Alert Push", Description = "Send alert push notification to user's iOS and Android devices.")]
        public void SendAlertPush(CMString message)
        {
            string messageString = message.GetTranslatedString(Culture);

            foreach (ClientDevice device in Host.GetChildrensNodeObjectsOfType<ClientDevice>())
            {
                if (device is AndroidClient surfDroid)
                {
                    surfDroid.SendAlertNotification(messageString);
                }

                if (device is iOSClient iPhone)
                {
                    iPhone.SendAlertNotification(messageString);
                }
            }
        }

        [NodeFunction(DisplayName = "Send Critical Push", Description = "Send critical push notification to user's iOS and Android devices.")]
        public void SendCriticalPush(CMString message)
        {
            string messageString = message.GetTranslatedString(Culture);

            foreach (ClientDevice device in Host.GetChildrensNodeObjectsOfType<ClientDevice>())
            {
                if (device is AndroidClient surfDroid)
                {
                    surfDroid.SendCriticalNotification(messageString);
                }

                if (device is iOSClient iPhone)
                {
                    iPhone.SendCriticalNotification(messageString);
                }
            }
        }

        [NodeFunction(DisplayName = "Clear Events", Description = "Clear user's event log.")]
        public void ClearEvents()
        {
            lock (_eventsLock)
            {
                Volatile.Write(ref _events, new List<Event>());
            }
            Host.ForcePropertyChange("Events");
            Host.ForcePropertyChange("NewAlerts");
            Host.ForcePropertyChange("NewMail");
        }

        [NodeFunction(Hidden = true)]
        public void AcknowledgeAlert(string eventIdString, string comment = "")
        {
            if (!Guid.TryParse(eventIdString, out var eventId))
            {
                return;
            }

            foreach (User u in Host.UsersHost.GetChildrensNodeObjectsOfType<User>())
            {
                bool changed = false;
                foreach (Event evt in u.Events)
                {
                    if (evt is { Id: var guid, Acknowledged: false } && guid == eventId)
                    {
                        evt.Acknowledged = true;
                        evt.AcknowledgedBy = $"{this.DisplayName} at {DateTime.Now:g}";
                        evt.Comment = comment;
                        changed = true;
                    }
                }

                if (!changed)
                {
                    continue;
                }

                u.Host.ForcePropertyChange("Events");
                u.Host.ForcePropertyChange("NewAlerts");
            }
        }

        /// <summary>
        /// Registers a client login as a device node under this user, and returns null when devices
        /// are disabled. A device with the same name directly under this user is reused: it is
        /// marked online, and its push token is refreshed only if the reported os matches its type.
        /// </summary>
        public ClientDevice SetClientDevice(string ip, string deviceName, string os, string pushToken)
        {
            if (!EnableDevices)
            {
                return null;
            }

            foreach (ClientDevice cd in Host.GetChildrensNodeObjectsOfType<ClientDevice>())
            {
                if (cd.DeviceName == deviceName)
                {
                    cd.SetOnline(true, ip);

                    if (cd is AndroidClient ac && os == "Android")
                    {
                        ac.SetToken(pushToken);
                    }

                    if (cd is iOSClient dc && os == "iOS")
                    {
                        dc.SetToken(pushToken);
                    }

                    return cd;
                }
            }

            // Rejects a name already used by a device under another parent anywhere below this
            // user's parent node, so device names stay unique across those users.
            if (Host.Parent.GetDescendantsNodeObjectsOfType<ClientDevice>().Where(x => x.DeviceName == deviceName).Any(x => x.Host.Parent != this.Host))
            {
                return null;
            }

            // Continues only when this check returns false. Nodes are created for "Android", "iOS"
            // and "Windows"; any other os leaves host null, so null is returned.
            if (!ConfigurationValidators.CheckIfObjectContainsIllegalChars(deviceName))
            {
                NodeHost host = null;

                if (os == "Android")
                {
                    host = Host.AddSubnode(deviceName, new AndroidClient()  { PushToken = pushToken });
                    ((ClientDevice)host.NodeObject).SetOnline(true, ip);
                }
                else if (os == "iOS")
                {
                    host = Host.AddSubnode(deviceName, new iOSClient()  { PushToken = pushToken });
                    ((ClientDevice)host.NodeObject).SetOnline(true, ip);
                }
                else if (os == "Windows")
                {
                    host = Host.AddSubnode(deviceName, new WindowsClient());
                    ((ClientDevice)host.NodeObject).SetOnline(true, ip);
                }

                return (ClientDevice)host?.NodeObject;
            }

            return null;
        }

        [NodeFunction(DisplayName = "Play Sound", Description = "Plays audio file on connected client devices.")]
        public void PlaySound(PlaySound sound)
        {
            SetClientAction(sound);
        }

        [NodeFunction(DisplayName = "Speak Text", Description = "Starts text to speech on connected client devices.")]
        public void SpeakText(CMString text)
        {
            SpeakText speakMe = new SpeakText()
            {
                Text = text.GetTranslatedString(Culture)
            };

            SetClientAction(speakMe);
        }

        [NodeFunction(DisplayName = "Show Panel", Description = "Shows a theme panel on connected client devices.")]
        public void ShowPanel(ThemePanelReference panelPath)
        {
            // The reference is resolved against this node before its LinkString is read.
            panelPath.Init(Host, null);
            ShowPanel show = new ShowPanel()
            {
                PanelPath = panelPath.LinkString
            };

            SetClientAction(show);
        }

        /// <summary>
        /// Prunes actions older than one minute before appending. An action therefore stays
        /// available to GetClientActions for at least a minute, until a later call prunes it.
        /// ToList snapshots the matches, because removing from the list being enumerated would
        /// throw.
        /// </summary>
        private void SetClientAction(object action)
        {
            foreach (ActionAndTime at in ClientActions.Where(at => at.Time < DateTime.Now.AddMinutes(-1)).ToList())
            {
                ClientActions.Remove(at);
            }

            ClientActions.Add(new ActionAndTime(action, DateTime.Now));
        }

        /// <summary>
        /// After the clock moves backwards, future timestamps are clamped to the new current time.
        /// Otherwise they would stay newer than every client's lastCheckTime and escape the
        /// one-minute pruning.
        /// </summary>
        public override void ClockSentBackInTime(DateTime currentTime)
        {
            foreach (ActionAndTime at in ClientActions)
            {
                if (at.Time > currentTime)
                    at.Time = currentTime;
            }
        }

        [NodeFunction(Hidden = true)]
        public List<ActionAndTime> GetClientActions(DateTime lastCheckTime, string deviceName)
        {
            try
            {
                List<ActionAndTime> result = new List<ActionAndTime>();

                //First get all the actions that were called using user's functions
                foreach (ActionAndTime serverAction in ClientActions)
                {
                    if (serverAction.Time > lastCheckTime)
                    {
                        result.Add(serverAction);
                    }
                }

                if (!string.IsNullOrEmpty(deviceName))
                {
                    //Now all the actions that were called using clientDevice's functions
                    foreach (List<ActionAndTime> clientActions in Host.GetChildrensNodeObjectsOfType<ClientDevice>().Where(nh => nh.DeviceName == deviceName).Select(nh => nh.GetClientActions(lastCheckTime)))
                    {
                        result.AddRange(clientActions);
                    }
                }

                return result;
            }
            catch (Exception) { return new List<ActionAndTime>(); }
        }

        [Browsable(false)]
        [NodeValue(Hidden = true)]
        public DevicesLog LastServerMessage
        {
            get => _lastServerMessage;
            set
            {
                _lastServerMessage = value;
                OnPropertyChanged("LastServerMessage");
            }
        }

        [Browsable(false)]
        [NodeValue(Hidden = true)]
        public int NewErrorMessages
        {
            get => _newErrorMessages;
            set
            {
                _newErrorMessages = value;
                OnPropertyChanged("NewErrorMessages");
            }
        }

        /// <summary>
        /// Only Administrators and SuperUsers track server messages. Each non-Report message raises
        /// the unread counter. The latest message is copied together with its source assembly and,
        /// when the device path resolves to a node, that node type's icon.
        /// </summary>
        public void OnServerMessageSend(string assembly, DevicesLog msg)
        {
            if (Privileges != UserType.Administrator && Privileges != UserType.SuperUser)
                return;

            if (msg.Type != MessageType.Report)
                NewErrorMessages++;

            LastServerMessage = new DevicesLog(msg.Type, assembly, msg.Device, msg.Message);

            NodeHost removePath = Host?.MainNode?.GetNode(msg.Device);
            if (removePath != null)
                LastServerMessage.Image = removePath.NodeTypeInfo.IconPath;

            Host?.ForcePropertyChange("LastServerMessage");
        }

        /// <summary>
        /// Clears the building's "Devices" log and resets the unread counter.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ClearLog()
        {
            ((Building)Host.MainNode.NodeObject).ClearLog("Devices");
            NewErrorMessages = 0;
        }

        [NodeFunction(Hidden = true)]
        public List<DevicesLog> GetLogMessagesJS(int currentPage, string keyword, string date)
        {
            List<DevicesLog> messages = new List<DevicesLog>();

            LogFilter filter = new LogFilter(Culture)
            {
                CurrentPage = currentPage,
                Limit = _displayRows
            };

            if (!string.IsNullOrWhiteSpace(date))
            {
                filter.EndTime = DateTime.Parse(date, CultureInfo.InvariantCulture);
            }

            List<DevicesLog> allMessages;
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                // Each word of the keyword becomes a field search: "pump error" gives "device:pump
                // device:error" here and "message:pump message:error" below. The two result sets
                // are joined, and Distinct drops entries that compare equal.
                filter.SearchText = string.Join(" ", keyword.Split(" ").Select(e => "device:" + e).ToList());

                List<DevicesLog> resultDevice = ((Building)Host.MainNode.NodeObject).GetDeviceLog(filter);

                filter.SearchText = string.Join(" ", keyword.Split(" ").Select(e => "message:" + e).ToList());

                List<DevicesLog> resultMessage = ((Building)Host.MainNode.NodeObject).GetDeviceLog(filter);

                allMessages = resultDevice.Concat(resultMessage).Distinct().ToList();
            }
            else
            {
                allMessages = ((Building)Host.MainNode.NodeObject).GetDeviceLog(filter);
            }

            foreach (DevicesLog message in allMessages)
            {
                NodeHost removePath = Host.MainNode.GetNode(message.Device);
                if (removePath != null)
                    message.Image = removePath.NodeTypeInfo.IconPath;

                messages.Add(message);
            }

            NewErrorMessages = 0;

            messages.Reverse();
            return messages;
        }

        [NodeFunction(Hidden = true)]
        public List<Event> GetTimeline(int currentPage, string keyword, string date)
        {
            DateTime point;
            if (!string.IsNullOrWhiteSpace(date))
            {
                point = DateTime.Parse(date, CultureInfo.InvariantCulture);
            }
            else
            {
                point = DateTime.Now;
            }

            int startIndex = (currentPage * _displayRows);
            // filter
            List<Event> filteredSource = new List<Event>();
            foreach (Event evt in Events)
            {
                if (evt == null)
                {
                    continue;
                }

                bool containsText = false;

                // A null keyword turns off text filtering. An empty string matches every event,
                // since Contains with "" is true.
                if (keyword != null)
                {
                    bool containsMessage = evt.Message != null && evt.Message.Contains(keyword, StringComparison.OrdinalIgnoreCase);
                    bool containsSubject = evt.Subject != null && evt.Subject.Contains(keyword, StringComparison.OrdinalIgnoreCase);
                    containsText = containsMessage || containsSubject;
                }

                // Strictly earlier than the cut-off, which is now when no date is given.
                bool containsLikeTime = evt.Time < point;

                if (keyword != null && containsText && containsLikeTime)
                {
                    filteredSource.Add(evt);
                }
                else if (keyword == null && containsLikeTime)
                {
                    filteredSource.Add(evt);
                }
            }

            // paging
            List<Event> messages = new List<Event>();
            // With 120 matching events, page 0 walks indexes 119 down to 70 (50 items), page 2
            // goes from 19 down to 0 (20 items), and page 3 starts past the end and returns
            // nothing. Reversing then restores oldest-to-newest order within the page.
            if (startIndex < filteredSource.Count)
            {
                int finishIndex = filteredSource.Count - startIndex - _displayRows;

                if (finishIndex < 0)
                {
                    finishIndex = 0;
                }

                for (int i = filteredSource.Count - 1 - startIndex; i >= finishIndex; i--)
                {
                    filteredSource[i].Seen = true;
                    messages.Add(filteredSource[i]);
                }

                messages.Reverse();

                Host.ForcePropertyChange("NewAlerts");
                Host.ForcePropertyChange("NewMail");
            }

            return messages;
        }

        #endregion Public properties

        /// <summary>
        /// Runs after base initialisation. It fills Username from the node name when empty, finds
        /// the Users ancestor that the send paths need, starts an empty client action queue and
        /// restores the saved event list, which is empty by default.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (string.IsNullOrEmpty(Username))
            {
                Username = this.Host.Name;
            }

            // _userPath used when displaying the user in Users folder tree view before loading
            // must be loaded after base.Init()
            _parentFolder = (Users)Host.GetParentObject(typeof(Users));

            ClientActions = new List<ActionAndTime>();

            if (string.IsNullOrEmpty(Username))
            {
                Username = Host.Name;
            }

            // Assigned through the setter, so the lock and the change notifications apply.
            Events = (List<Event>)Host.GetSavedValue("Events", new List<Event>());
            
            _userPath = Host.Path;
        }

        /// <summary>
        /// Ends any open session for this user once the node has stopped.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            this.Host.Server.CloseSession(this);
        }

        [NodeFunction(DisplayName = "Change Login", Description = "Updates the user's username and password (min. 8 characters). ⚠ Use with caution!")]
        public int ChangeLogin(CMString newUsername, CMString newPassword)
        {
            if (newPassword.ToString().Length < 8)
            {
                return -3;
            }

            if (string.IsNullOrEmpty(newPassword.ToString()))
            {
                return -1;
            }

            if (newUsername.ToString() != Username)
            {
                if (!((Users)this.Host.UsersHost.NodeObject).UserNameExists(this.Host.Path, newUsername.ToString()))
                {
                    Username = newUsername.ToString();
                }
                else
                {
                    return -2;
                }
            }

            this.SetPasswordFromUnhashed(newPassword.ToString());

            //ask server to disconnect this user immediately
            this.Host.Server.CloseSession(this);
            
            return 0;
        }

        [NodeFunction(DisplayName = "Clear User", Description = "Clear all user information including Username and Password. This user will no longer be able to log in!")]
        public bool ClearUser()
        {
            //First check there is at least one other admin besides the current user
            if (_parentFolder.GetAllUsers().Where(user => user.Username != Username && user is not UserRemoteSupport).Count(user => user.Privileges == UserType.Administrator && user.Enabled) == 0)
            {
                return false;
            }

            //disconnect and disable this user immediately
            this.Host.Server.CloseSession(this);

            Username = "";
            EmailAddress = "";
            FirstName = "";
            LastName = "";
            GSMNumber = "";
            SetPasswordFromHashed("");
            // Resets Culture to English with its default region.
            LanguageEnglishName = "English";

            return true;
        }

        [NodeValue(DisplayName = "Set and Send User Email", Description = "Sets new email for the user and sends an email with user credentials", PersistToDatabase = false)]
        public string SetUserValue
        {
            get { return ""; }
            set
            {
                this.SetUserAndSendEmail(value, "", "", "", "");
                OnPropertyChanged("SetUserValue");
            }
        }

        [NodeFunction(DisplayName = "Set User")]
        public bool SetUser(CMString email, CMString firstName, CMString lastName, CMString phoneNumber, CMString language)
        {
            return this.SetUserAndSendEmail(email.ToString(), firstName.ToString(), lastName.ToString(), phoneNumber.ToString(), language.ToString());
        }

        /// <summary>
        /// HiddenVersion of SetUser function, because one of the parameter is of type string and function cannot be named the same as another.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public bool SetUserAndSendEmailClient(string email, string firstName, string lastName, string phoneNumber, string language)
        {
            return this.SetUserAndSendEmail(email, firstName, lastName, phoneNumber, language);
        }

        [NodeFunction(Hidden = true)]
        public string SetUserDetailsClient(string username, string firstName, string lastName, string email, string phoneNumber)
        {
            if (!EmailValidator.ValidateEmail(email).Item1)
                return "[EmailFormatWarning]";

            if (((Users)this.Host.UsersHost.NodeObject).UserNameExists(this.Host.Path, username))
                return "[ErrorChangingUsername]";

            if (email != EmailAddress)
                this.EmailAddress = email;

            if (firstName != FirstName)
                this.FirstName = firstName;

            if (lastName != LastName)
                this.LastName = lastName;

            if (phoneNumber != GSMNumber)
                this.GSMNumber = phoneNumber;

            if (username != Username)
            {
                this.Username = username;
                //ask server to disconnect this user immediately
                this.Host.Server.CloseSession(this);
            }


            return "";
        }

        [NodeFunction(DisplayName = "Google Home Request Sync", Description = "Request Sync will tell Google to make a SYNC call.")]
        public void RequestSync()
        {
            if (SollaRex.Common.Helpers.RequestSync.RequestAsync(EmailAddress.ToLower()).GetAwaiter().GetResult())
                WriteDebug(DebugLogSourceType.Configuration, "Sync request successful.");
            else
                WriteDebug(DebugLogSourceType.Configuration, "Sync request failed.");
        }

        /// <summary>
        /// Each character is drawn independently with the cryptographic RandomNumberGenerator.
        /// GetInt32's upper bound is exclusive, so every index of the alphabet can be picked. The
        /// alphabet leaves out lowercase l and uppercase I. A length of 0 gives an empty string.
        /// </summary>
        public static string GenerateRandomPassword(int length)
        {
            string allowedLetters = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789!@$?_-*&#+";
            char[] chars = new char[length];

            for (int i = 0; i < length; i++)
            {
                chars[i] = allowedLetters[RandomNumberGenerator.GetInt32(0, allowedLetters.Length)];
            }

            return new string(chars);
        }

        /// <summary>
        /// Turns this node into an account keyed by email: the email becomes both Username and
        /// EmailAddress, and a new 10-character password is generated and hashed. The plain
        /// password is mailed once in a welcome message. Returns false, with no changes, when the
        /// email is empty or already in use as a username.
        /// </summary>
        private bool SetUserAndSendEmail(string email, string firstName, string lastName, string phoneNumber, string language)
        {
            if (string.IsNullOrEmpty(email))
                return false;

            if (((Users)this.Host.UsersHost.NodeObject).UserNameExists(this.Host.Path, email))
                return false;

            //ask server to disconnect this user immediately
            this.Host.Server.CloseSession(this);

            // The session was closed just above, so no client stays signed in under the old
            // credentials while they are replaced.
            this.Username = email;
            this.EmailAddress = email;
            this.FirstName = firstName;
            this.LastName = lastName;
            this.GSMNumber = phoneNumber;
            string password = GenerateRandomPassword(10);
            this.SetPasswordFromUnhashed(password);
            LanguageEnglishName = language;

            string accessID = this.Host.Server.License.AccessID;
            string serverName = this.Host.Server.License.ServerName;

            string title = serverName;
            // Values from the license and from the user are HTML-encoded before being inserted
            // into the body.
            string body = "<h2>Welcome to " + WebUtility.HtmlEncode(serverName) + "</h2>" +
                          "<p><b>Profile</b>" +
                          "<br>Access ID: " + WebUtility.HtmlEncode(accessID) +
                          "<br>Username: " + WebUtility.HtmlEncode(email) +
                          "<br>Password: " + WebUtility.HtmlEncode(password) +
                          "<br></p>" +
                          "<p><b>Access</b>" +
                          "<br>Browser: " + WebUtility.HtmlEncode(this.Host.Server.License.GetWebAddress(this.Username, password)) +
                          "<br></p>" +
                          "<p><b>Applications</b>" +
                          "<br>bOS Client iOS: " + this.Host.Server.License.GetiOSApp() +
                          "<br>bOS Client Android: " + this.Host.Server.License.GetAndroidApp() +
                          "<br>bOS Client Windows: " + this.Host.Server.License.GetWindowsApp(BOSUrls.WebsiteUrl) +
                          "<br></p>" +
                          "<p>Sent from <a href=\"" + BOSUrls.WebsiteUrl + "\">RenriLia</a> bOS</p>";

            _parentFolder.SendEmailThroughGateway(this.EmailAddress, title, body);

            return true;
        }

        /// <summary>
        /// First rejects any account with an empty username or password, even when the bypass flag
        /// is set. Otherwise it passes when the username matches exactly, the password verifies and
        /// the account is enabled, or when the global bypass flag is set and this user is an
        /// Administrator. requireAdmin then also demands Administrator. The username is compared
        /// first, so the costly hash check runs only for the matching user.
        /// </summary>
        public bool CheckLogin(LoginParams par, bool requireAdmin)
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
                return false;

            return ((Username == par.UserName && VerifyPassword(par.Password) && Enabled) || (GlobalFlags.BypassAuthentication && Privileges == UserType.Administrator)) &&
                (!requireAdmin || (Privileges == UserType.Administrator));
        }

        /// <summary>
        /// Renders the statistics as an HTML body and emails it. Nothing is sent when EmailAddress
        /// is empty.
        /// </summary>
        public void SendReport(string subject, string message, DateTime startTime, DateTime endTime, StatisticsData statValues)
        {
            string bodyHtml = Helpers.EmailGenerator.GenerateStatisticReport(subject, message, startTime, endTime, statValues, Host.Server.License.ServerName);

            SendEmail(subject, bodyHtml);
        }

        /// <summary>
        /// Returns the two-letter code of the first neutral culture whose English name, native name
        /// or code matches, ignoring case. "German", "Deutsch" and "de" all give "de". Blank or
        /// unknown input gives null.
        /// </summary>
        private static string GetLanguageCode(string languageName)
        {
            if (string.IsNullOrWhiteSpace(languageName))
                return null;

            return CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                       .FirstOrDefault(c => c.EnglishName.Equals(languageName, StringComparison.InvariantCultureIgnoreCase) ||
                                             c.NativeName.Equals(languageName, StringComparison.InvariantCultureIgnoreCase) ||
                                             c.TwoLetterISOLanguageName.Equals(languageName, StringComparison.InvariantCultureIgnoreCase))?.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Scans the specific cultures and returns the region code whose English region name or
        /// two-letter code matches, ignoring case. "united kingdom" and "gb" both give "GB".
        /// Cultures that RegionInfo rejects are skipped by the empty catch. Blank or unknown input
        /// gives null.
        /// </summary>
        private static string GetRegionCode(string regionEnglishName)
        {
            if (string.IsNullOrWhiteSpace(regionEnglishName))
                return null;

            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                try
                {
                    var regionInfo = new RegionInfo(culture.Name);
                    if (regionInfo.EnglishName.Equals(regionEnglishName, StringComparison.InvariantCultureIgnoreCase)
                        || regionInfo.TwoLetterISORegionName.Equals(regionEnglishName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return regionInfo.TwoLetterISORegionName;
                    }
                }
                catch (Exception) { }
            }

            return null;
        }
    }
}
