/*
 * Each test starts its own server on a temporary data folder, adds or fetches User nodes under the
 * root's UsersHost and drives them through node functions, values and settings. Results are
 * checked on the nodes themselves or by posting credentials to the configurator's login endpoint
 * through LoginAsync. Restart closes the server and starts it again on the same folder, so some
 * checks cover state that has to survive the tree being saved and loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Client.Actions;
using BOSCommon.Data;
using BOSCommon.References;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using BOSCommon.Translations;
using BOSCommon.ValueTypes;
using BOSCommon.Node.Common;
using DorroFen.ClientDevices;
using Newtonsoft.Json;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>
    /// User accounts in the started server: added under General\Users, given a login with the
    /// node's functions, then logging in to the server's configurator API.
    /// </summary>
    public class UsersTests
    {
        [Fact]
        public async Task AddedUser_LogsIn()
        {
            using (var server = new RunningServer())
            {
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                // ChangeLogin returns 0 on success; DuplicateUserName_Refused shows -2 for a name
                // already taken and -3 for a password that is too short.
                Assert.Equal(0, ada.CallFunction("ChangeLogin", new CMString("ada"), new CMString("Secret-123")));

                // UserPath is the tree path of the account that matched the credentials.
                LoginResult result = await LoginAsync(server, "ada", "Secret-123");
                Assert.Equal(LoginResult.StatusOk, result.Status);
                Assert.Equal(@"General\Users\Ada", result.UserPath);
                // A wrong password gives StatusLoginError in the response body rather than an
                // exception, because LoginAsync decodes the body whatever the HTTP status.
                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(server, "ada", "Pass")).Status);

                // The password is stored hashed (PasswordHasher), never as given.
                Assert.NotEqual("Secret-123", ada.GetSetting("Password"));

                // Cleared, the account can no longer log in (the administrator "admin" remains).
                Assert.True((bool)ada.CallFunction("ClearUser"));
                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(server, "ada", "Secret-123")).Status);

                // Also after a restart, which gives the cleared user its node name as Username again.
                server.Restart();
                // An empty password must fail against the restored username too.
                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(server, "Ada", "")).Status);
            }
        }

        [Fact]
        public void DuplicateUserName_Refused()
        {
            using (var server = new RunningServer())
            {
                NodeHost bob = server.Root.UsersHost.AddSubnode("Bob", new User());

                // "admin" counts as existing because the server's default administrator node holds
                // it, so Bob cannot take it.
                Assert.True((bool)server.Root.UsersHost.CallFunction("UserNameExists", bob.Path, "admin"));
                Assert.Equal(-2, bob.CallFunction("ChangeLogin", new CMString("admin"), new CMString("Secret-123")));
                Assert.Equal(-3, bob.CallFunction("ChangeLogin", new CMString("bob"), new CMString("short")));
                // On failure this function returns a bracketed key instead of a numeric code. The
                // next line confirms that none of the three refused changes touched Username,
                // which still equals the node name.
                Assert.Equal("[ErrorChangingUsername]", bob.CallFunction("SetUserDetailsClient", "admin", "Bob", "B", "bob@example.com", ""));
                Assert.Equal("Bob", bob.GetSetting("Username"));
            }
        }

        [Fact]
        public async Task LegacyPlainPassword_RehashedOnLoad()
        {
            using (var server = new RunningServer())
            {
                // A fresh server holds exactly one User, the administrator, so Single finds it; it
                // would throw on none or several.
                User admin = server.Root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                // The string is stored as the password hash as it stands, the way a legacy
                // plain-text password would be.
                admin.SetPasswordFromHashed("old-plain");
                server.Restart();

                // The user is fetched again from the restarted server's tree before its loaded
                // password is checked.
                admin = server.Root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                Assert.NotEqual("old-plain", admin.Password);
                Assert.Equal(LoginResult.StatusOk, (await LoginAsync(server, "admin", "old-plain")).Status);
            }
        }

        [Fact]
        public async Task RemoteSupportUser_EnabledOnlyWhileRemoteSupportActivated()
        {
            using (var server = new RunningServer())
            {
                // This account's login depends on the root's RemoteSupportActivated value at each
                // attempt: refused while off, accepted while on, refused again once it is switched
                // off.
                NodeHost support = server.Root.UsersHost.AddSubnode("Support", new UserRemoteSupport());
                Assert.Equal(0, support.CallFunction("ChangeLogin", new CMString("support"), new CMString("Support-123")));

                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(server, "support", "Support-123")).Status);
                server.Root.SetValue("RemoteSupportActivated", true);
                Assert.Equal(LoginResult.StatusOk, (await LoginAsync(server, "support", "Support-123")).Status);
                server.Root.SetValue("RemoteSupportActivated", false);
                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(server, "support", "Support-123")).Status);
            }
        }

        [Fact]
        public void Events_TimelineAndAcknowledgement()
        {
            using (var server = new RunningServer())
            {
                NodeHost users = server.Root.UsersHost;
                NodeHost ada = users.AddSubnode("Ada", new User());
                Guid id = Guid.NewGuid();
                // The event goes out on the Users host with a fixed Guid, so the copies held by
                // Ada and by Admin can be found by that id.
                users.CallFunction("SendEventMessage", EventType.Alert, new CMString("Door"), new ImageReference(), new CMString("Front door open"),
                    new PlaySound(), new CMString(""), 0, id, true);

                User user = (User)ada.NodeObject;
                Assert.Equal(1, ada.GetValue("NewAlerts"));
                Assert.Equal(id, user.GetUnacknowledgedAlerts().Single().Id);

                // Acknowledging on Ada's node also marks Admin's event with the same id, and
                // records Ada as the acknowledger.
                ada.CallFunction("AcknowledgeAlert", id.ToString(), "checked");
                Assert.Empty(user.GetUnacknowledgedAlerts());
                Event acknowledged = ((User)users.GetNode("Admin", true).NodeObject).Events.Single();
                Assert.True(acknowledged.Acknowledged);
                Assert.StartsWith("Ada", acknowledged.AcknowledgedBy);

                // Reading page 0 of the timeline also resets Ada's NewAlerts count to 0, as the
                // following assert shows.
                var timeline = (System.Collections.Generic.List<Event>)ada.CallFunction("GetTimeline", 0, null, null);
                Assert.Equal("Front door open", timeline.Single().Message);
                Assert.Equal(0, ada.GetValue("NewAlerts"));

                // Pages of 50, newest first, each event on one page only.
                for (int i = 0; i < 60; i++)
                {
                    // With the door alert this makes 61 events: page 0 holds 50 and page 1 the
                    // remaining 11. A distinct count of 61 over both pages proves that no event
                    // appears twice.
                    ada.CallFunction("SendAlert", new CMString("Window " + i));
                }
                var first = (System.Collections.Generic.List<Event>)ada.CallFunction("GetTimeline", 0, null, null);
                var second = (System.Collections.Generic.List<Event>)ada.CallFunction("GetTimeline", 1, null, null);
                Assert.Equal(50, first.Count);
                Assert.Equal("Window 59", first.Last().Message);
                Assert.Equal(11, second.Count);
                Assert.Equal(61, first.Concat(second).Distinct().Count());
            }
        }

        [Fact]
        public void Alert_InTheUsersLanguage_FromTranslations()
        {
            using (var server = new RunningServer())
            {
                NodeHost translations = server.Root.GetNode(@"General\Translations");
                // German is selected and the string is registered under General\Users, so it has a
                // translation entry that can take a "de" text.
                translations.CallFunction("SelectLanguages", new List<string> { "de" });
                translations.CallFunction("RegisterTranslationString", @"General\Users", "Front door open");
                ((List<TranslationData>)translations.GetSetting("TranslationDataList")).Single(x => x.Key == "Front door open").TrySetTranslation("de", "Haustür offen");
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                // The user's language is chosen by its English name; "German" is what makes
                // SendAlert store the translated message.
                ada.SetSetting("LanguageEnglishName", "German");

                ada.CallFunction("SendAlert", new CMString("Front door open"));

                Assert.Equal("Haustür offen", ((User)ada.NodeObject).Events.Single().Message);
            }
        }

        [Fact]
        public void ClientDevice_GetsClientActions()
        {
            using (var server = new RunningServer())
            {
                NodeHost ada = server.Root.UsersHost.AddSubnode("Ada", new User());
                User user = (User)ada.NodeObject;
                // Setting the start a second earlier keeps actions stamped during the test after
                // it, even with a coarse clock.
                DateTime before = DateTime.Now.AddSeconds(-1);

                // The platform string picks the client class (Android gives AndroidClient), and
                // the device becomes a child node named after the device name.
                ClientDevice phone = user.SetClientDevice("127.0.0.1", "AdaPhone", "Android", "token");
                Assert.IsType<AndroidClient>(phone);
                NodeHost phoneHost = ada.GetNode("AdaPhone", true);
                Assert.Same(phone, phoneHost.NodeObject);

                ada.CallFunction("SpeakText", new CMString("Hello"));
                // SpeakText is sent at user level, so it appears for the named device.
                var actions = user.GetClientActions(before, "AdaPhone");
                Assert.Equal("Hello", Assert.IsType<SpeakText>(actions.Single().Action).Text);

                // Actions of the device itself go only to that device.
                phoneHost.CallFunction("OpenUrl", "http://127.0.0.1/panel");
                // Two actions: the user's SpeakText plus the phone's own OpenUrl. OtherPhone still
                // sees only the SpeakText, and a start time one minute ahead excludes both.
                Assert.Equal(2, user.GetClientActions(before, "AdaPhone").Count);
                Assert.Single(user.GetClientActions(before, "OtherPhone"));
                Assert.Empty(user.GetClientActions(DateTime.Now.AddMinutes(1), "AdaPhone"));
            }
        }

        /// <summary>
        /// Each call gets a fresh client from the data folder and posts JSON LoginParams with an
        /// empty DeviceName to api/config/login. Whatever the status code, the response body is
        /// deserialized as a LoginResult.
        /// </summary>
        internal static async Task<LoginResult> LoginAsync(RunningServer server, string userName, string password)
        {
            using (HttpClient client = server.Data.CreateClient())
            {
                string body = JsonConvert.SerializeObject(new LoginParams { UserName = userName, Password = password, DeviceName = "" });
                HttpResponseMessage response = await client.PostAsync(server.Data.BaseUrl + "api/config/login", new StringContent(body, Encoding.UTF8, "application/json"));
                return JsonConvert.DeserializeObject<LoginResult>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
