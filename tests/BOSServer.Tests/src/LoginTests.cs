/*
 * Exercises the configuration web API of a running server over loopback HTTP and HTTPS. It covers
 * the version call and the certificate served on the HTTPS port. For login it covers the result
 * and cookie, the administrator-only rule, the configuration-loading answer, a password change
 * surviving a restart, and the blocklist after repeated failures. Most tests go through
 * WithServerAsync, which starts a server on a fresh TestDataFolder and always closes it.
 * LoginAsync posts LoginParams as JSON and requires HTTP 200 even for refused logins. It returns
 * both the parsed LoginResult and the raw response so callers can inspect headers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;
using BOSCommon.Services.Params;
using BOSCommon.Services.Result;
using BOSServer.Web;
using DorroFen;
using Newtonsoft.Json;
using Xunit;

namespace BOSServer.Tests
{
    /// <summary>
    /// The two calls BOSConfig's LoginConnection makes first, through the server's HTTP listener
    /// on a loopback port: the server version, and the configurator login that DorroFen's
    /// User.CheckLogin decides.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public async Task Version_IsTheServerVersion()
        {
            await WithServerAsync(async (data, main) =>
            {
                using (HttpClient client = data.CreateClient())
                {
                    string json = await client.GetStringAsync(data.BaseUrl + "api/config/version");
                    // The endpoint answers with a JSON string, so the body is deserialized first;
                    // comparing it raw would keep the quotes.
                    Assert.Equal(GlobalVariables.GetBosBuildVersionString(), JsonConvert.DeserializeObject<string>(json));
                }
            });
        }

        [Fact]
        public async Task HttpsPort_AnswersWithTheServerCertificate()
        {
            await WithServerAsync(async (data, main) =>
            {
                byte[] seen = null;
                HttpClientHandler handler = new HttpClientHandler
                {
                    UseProxy = false,
                    ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
                    {
                        seen = certificate.RawData;
                        return true;
                    },
                };
                using (HttpClient client = new HttpClient(handler))
                {
                    // Unlike the other calls, this one goes to HttpsPort rather than BaseUrl.
                    string json = await client.GetStringAsync("https://127.0.0.1:" + data.HttpsPort + "/api/config/version");
                    Assert.Equal(GlobalVariables.GetBosBuildVersionString(), JsonConvert.DeserializeObject<string>(json));
                }

                // seen stays null if the callback never ran, so this check also requires that a
                // TLS handshake happened.
                Assert.Equal(main.Server.ServerCertificateData, seen);
            });
        }

        [Fact]
        public async Task Login_RightPasswordAccepted_WrongPasswordRefused()
        {
            await WithServerAsync(async (data, main) =>
            {
                // The new administrator has the User node's default password.
                (LoginResult right, HttpResponseMessage rightResponse) = await LoginAsync(data, DefaultTree.AdminUserName, "Pass");
                Assert.Equal(LoginResult.StatusOk, right.Status);
                // UserPath is the administrator's node path, which lies under General\Users.
                Assert.Equal(@"General\Users\Admin", right.UserPath);
                // Only a successful login sets the session cookie named by
                // SessionStore.CookieName, and the refused attempts below must set none.
                Assert.Contains(rightResponse.Headers.GetValues("Set-Cookie"), c => c.StartsWith(SessionStore.CookieName + "="));

                (LoginResult wrong, HttpResponseMessage wrongResponse) = await LoginAsync(data, DefaultTree.AdminUserName, "pass");
                Assert.Equal(LoginResult.StatusLoginError, wrong.Status);
                Assert.Null(wrong.UserPath);
                Assert.False(wrongResponse.Headers.Contains("Set-Cookie"));

                (LoginResult unknown, _) = await LoginAsync(data, "nobody", "Pass");
                Assert.Equal(LoginResult.StatusLoginError, unknown.Status);

                (LoginResult noPassword, _) = await LoginAsync(data, DefaultTree.AdminUserName, null);
                Assert.Equal(LoginResult.StatusLoginError, noPassword.Status);
            });
        }

        [Fact]
        public async Task Login_WhileConfigurationLoads_AnswersConfigurationLoading()
        {
            await WithServerAsync(async (data, main) =>
            {
                // The flag is set by hand so the login meets the loading state; the answer is a
                // status in the body, still with the HTTP 200 that LoginAsync requires, and
                // carries no cookie.
                main.Server.ConfigurationLoading = true;
                (LoginResult busy, HttpResponseMessage response) = await LoginAsync(data, DefaultTree.AdminUserName, "Pass");
                Assert.Equal(LoginResult.StatusConfigurationLoading, busy.Status);
                Assert.False(response.Headers.Contains("Set-Cookie"));
            });
        }

        [Fact]
        public async Task Login_ChangedPasswordSurvivesRestart()
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                BOSServerMain main = data.Start();
                User admin = main.Server.Root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                // The new password is set unhashed and kept across Close, so after the restart
                // only it logs in and the default one is refused.
                admin.SetPasswordFromUnhashed("N3w-Secret");
                main.Close();

                main = data.Start();
                try
                {
                    Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(data, DefaultTree.AdminUserName, "Pass")).Item1.Status);
                    Assert.Equal(LoginResult.StatusOk, (await LoginAsync(data, DefaultTree.AdminUserName, "N3w-Secret")).Item1.Status);
                }
                finally
                {
                    main.Close();
                }
            }
        }

        [Fact]
        public async Task Login_NonAdministratorRefused()
        {
            await WithServerAsync(async (data, main) =>
            {
                User admin = main.Server.Root.UsersHost.GetChildrensNodeObjectsOfType<User>().Single();
                // With the only user lowered to UserType.User, the right password must still be
                // refused for a configurator login.
                admin.Privileges = BOSCommon.Data.UserType.User;
                Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(data, DefaultTree.AdminUserName, "Pass")).Item1.Status);
            });
        }

        [Fact]
        public async Task WrongLoginsInARow_PutTheAddressOnTheBlocklist_RefusedWhileItIsOn()
        {
            await WithServerAsync(async (data, main) =>
            {
                // Each of the Blocklist.FailedLoginsToBlock attempts must still get HTTP 200 and a
                // login error, so the address is not blocked before the last of them has been
                // answered.
                for (int i = 0; i < Blocklist.FailedLoginsToBlock; i++)
                {
                    Assert.Equal(LoginResult.StatusLoginError, (await LoginAsync(data, DefaultTree.AdminUserName, "wrong")).Item1.Status);
                }

                // All requests come from loopback, so the single entry is 127.0.0.1.
                Assert.Equal("127.0.0.1", main.Server.Blocklist.Get().Single().Address);
                using (HttpClient client = data.CreateClient())
                {
                    // Once the address is blocked, even the version call, which needs no login, is
                    // answered 403 Forbidden.
                    Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync(data.BaseUrl + "api/config/version")).StatusCode);
                }

                // Turning BlocklistEnabled off on the root node lets the same address log in again
                // with the right password.
                main.Server.Root.SetSetting("BlocklistEnabled", false);
                Assert.Equal(LoginResult.StatusOk, (await LoginAsync(data, DefaultTree.AdminUserName, "Pass")).Item1.Status);
            });
        }

        /// <summary>Runs the test against a server started on a new data folder, and closes it after.</summary>
        private static async Task WithServerAsync(Func<TestDataFolder, BOSServerMain, Task> test)
        {
            using (TestDataFolder data = new TestDataFolder())
            {
                BOSServerMain main = data.Start();
                try
                {
                    // The test's task is awaited inside try, so Close runs after its last await,
                    // even when an assertion throws.
                    await test(data, main);
                }
                finally
                {
                    main.Close();
                }
            }
        }

        /// <summary>
        /// Posts one login request and returns the parsed result with the response; because it
        /// asserts HTTP 200 first, every outcome, refused or busy, must come back as a status in
        /// the body.
        /// </summary>
        private static async Task<(LoginResult, HttpResponseMessage)> LoginAsync(TestDataFolder data, string userName, string password)
        {
            using (HttpClient client = data.CreateClient())
            {
                // DeviceName is sent empty, while UserName and Password go exactly as given, null
                // included.
                string body = JsonConvert.SerializeObject(new LoginParams { UserName = userName, Password = password, DeviceName = "" });
                HttpResponseMessage response = await client.PostAsync(data.BaseUrl + "api/config/login", new StringContent(body, Encoding.UTF8, "application/json"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                LoginResult result = JsonConvert.DeserializeObject<LoginResult>(await response.Content.ReadAsStringAsync());
                return (result, response);
            }
        }
    }
}
