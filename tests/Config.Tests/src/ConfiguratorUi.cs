using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BOSCommon.Client.Data;
using BOSConfig;

namespace Config.Tests
{
    /// <summary>
    /// The configurator's MainForm run on an STA thread with a message loop, as `mono
    /// BOSConfig.exe` runs it; the test reaches it through Invoke. Message boxes the code shows
    /// are closed by CloseDialogs, which returns their texts.
    /// </summary>
    public sealed class ConfiguratorUi : IDisposable
    {
        private static Control sUiThread;
        private static Thread sThread;
        private readonly ManualResetEventSlim mShown = new ManualResetEventSlim();

        public ConfiguratorUi(params string[] args)
        {
            UiThread.Invoke((Action)(() =>
            {
                Form = new MainForm(args);
                Form.Shown += (s, e) => mShown.Set();
                Form.Show();
            }));
            if (!mShown.Wait(TimeSpan.FromSeconds(60)))
            {
                throw new TimeoutException("MainForm was not shown.");
            }
        }

        /// <summary>
        /// One STA thread with one message loop serves every test's window, as the one loop of `mono BOSConfig.exe`
        /// does: under Mono a second thread's loop takes X events that a window of another thread waits for
        /// (TreeView's ScrollWindow then never returns).
        /// </summary>
        private static Control UiThread
        {
            get
            {
                lock (typeof(ConfiguratorUi))
                {
                    // A thread whose loop has ended (e.g. an exception out of a handler) is replaced.
                    if (sThread == null || !sThread.IsAlive)
                    {
                        using var ready = new ManualResetEventSlim();
                        sThread = new Thread(() =>
                        {
                            Application.EnableVisualStyles();
                            Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception);
                            // Mono's WindowsFormsSynchronizationContext posts through one control made on the thread that
                            // made the process's first control, which in a test run may be another thread: awaits in
                            // the forms would never resume. This thread's context posts through its own control.
                            WindowsFormsSynchronizationContext.AutoInstall = false;
                            sUiThread = new Control();
                            sUiThread.CreateControl();
                            SynchronizationContext.SetSynchronizationContext(new UiContext());
                            ready.Set();
                            Application.Run();
                        });
                        sThread.SetApartmentState(ApartmentState.STA);
                        sThread.IsBackground = true;
                        sThread.Start();
                        ready.Wait();
                    }

                    return sUiThread;
                }
            }
        }

        public MainForm Form { get; private set; }

        private sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => sUiThread.BeginInvoke(d, state);

            public override void Send(SendOrPostCallback d, object state) => sUiThread.Invoke(d, state);

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Runs the function on the window's thread.</summary>
        public T Invoke<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        public void Invoke(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>Waits (checking on the window's thread) until the condition holds.</summary>
        public void WaitUntil(Func<bool> condition, string what, int seconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Invoke(condition))
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(seconds))
                {
                    throw new TimeoutException("Timed out waiting for " + what + ".");
                }

                Thread.Sleep(100);
            }
        }

        /// <summary>Logs in through the connection screen with a profile of the test server.</summary>
        public ConfigPanel Connect(TestServer server, string userName, string password)
        {
            var profile = new ConnectionProfile { Name = "Test", Address = "127.0.0.1", Port = server.HttpPort, UserName = userName, Password = password };
            Invoke(() => Form.ConnectionPanel.Connect(profile));
            return Invoke(() => Form.ConfigPanel);
        }

        /// <summary>Logs in as the default administrator and waits until the tree is shown.</summary>
        public ConfigPanel ConnectAsAdmin(TestServer server)
        {
            ConfigPanel panel = Connect(server, BOSServer.DefaultTree.AdminUserName, "Pass");
            WaitUntil(() => panel.TreeView != null || DialogTexts().Length > 0, "the login and the tree");
            Assert(panel.TreeView != null, "Login failed: " + panel.ConnectionState + " " + panel.ConnectionMessage + " " + string.Join(" / ", CloseDialogs()));
            return panel;
        }

        /// <summary>The texts of the message boxes open now.</summary>
        public string[] DialogTexts()
        {
            return Invoke(() => Application.OpenForms.Cast<Form>().Where(IsMessageBox).Select(MessageOf).ToArray());
        }

        /// <summary>Closes the message boxes open now and returns their texts.</summary>
        public string[] CloseDialogs()
        {
            return Invoke(() =>
            {
                Form[] boxes = Application.OpenForms.Cast<Form>().Where(IsMessageBox).ToArray();
                string[] texts = boxes.Select(MessageOf).ToArray();
                foreach (Form box in boxes)
                {
                    box.Close();
                }

                return texts;
            });
        }

        /// <summary>Waits for a message box, closes it and returns its text.</summary>
        public string WaitForDialog(string what)
        {
            WaitUntil(() => Application.OpenForms.Cast<Form>().Any(IsMessageBox), what);
            return string.Join(" / ", CloseDialogs());
        }

        private static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        /// <summary>Mono's message box keeps its text in a private field.</summary>
        private static string MessageOf(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field?.GetValue(form) as string ?? form.Text;
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new Xunit.Sdk.XunitException(message);
            }
        }

        public void Dispose()
        {
            try
            {
                UiThread.Invoke((Action)(() =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToArray())
                    {
                        form.Close();
                    }

                    Form.Close();
                }));
            }
            catch (Exception)
            {
                // Already closed.
            }
        }
    }
}
