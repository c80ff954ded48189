/*
 * Runs, learns and monitors a scene, which is a list of preset values for device properties held
 * in Settings. Run executes each value at once, or, when Delay is positive, hands the list to one
 * background thread that pauses after each enabled value. Trigger events restart that thread from
 * the first value. OnAbort stops it through a shared flag and a join. Reference change events and
 * the settings methods all end in SetState, which sets State to true only when every enabled
 * referenced value equals its device's current value. Subscriptions are added in OnStartAsync and
 * SetSettings2, and removed in OnStopAsync and SetSettings2.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object;
using BOSCommon.References;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.Common.Scene;

namespace RenriLia.Tasks
{
    [Serializable]
    [NodeInfo(
        Icon = "Scene.svg",
        DisplayName = "Scene",
        Parents = "DorroFen.Tasks, DorroFen",
        Info = "Stores a group of values.",
        Controls = "RenriLia.Tasks.Controls.Scene, RenriLia.Tasks",
        Catergory = "Tasks")]
    public class Scene : NodeBase
    {
        private string mSceneName;
        /// <summary>
        /// Volatile because it is set by the caller thread in StartRunningThread and OnAbort and
        /// cleared by the worker thread at the end of ExecuteCommands; it keeps a second worker
        /// from starting while one runs.
        /// </summary>
        private volatile bool mRunning;
        private Thread mRunningThread;
        /// <summary>
        /// Set by OnAbort and read by the worker after each value; the worker clears it again
        /// before exiting so the next run starts unaborted.
        /// </summary>
        private volatile bool mIsAborting;

        /// <summary>
        /// The worker waits on this object between values, so a Pulse on it ends the current delay
        /// early.
        /// </summary>
        public object MonitorObj = new object();

        public Scene()
            : base()
        {
        }

        public Scene(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
          : base(info, ctxt)
        {
        }

        public override bool IsFodySpecial()
        {
            return true;
        }

        /// <summary>
        /// Runs before any saved state is loaded, so each object-valued property starts non-null
        /// and later code can dereference Settings and SceneIcon without checks.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            mSceneName = "";
            SceneIcon = new ImageReference();
            Settings = new SceneParameters();
            Triggers = new Triggers();
        }

        bool mAllowSceneRename;
        [NodeSetting(DisplayName = "Allow Scene Rename", Category = "Rename", Description = "Enables renaming of scene on the client.", Hidden = true)]
        public bool AllowSceneRename
        {
            get { return mAllowSceneRename; }
            set
            {
                mAllowSceneRename = value;
                OnPropertyChanged("AllowSceneRename");
            }
        }

        [NodeValue(DisplayName = "Scene Name", Description = "Scene name displayed in Client", ReadOnly = true)]
        public string SceneName
        {
            get { return mSceneName; }
            set
            {
                mSceneName = value;
                OnPropertyChanged("SceneName");
                _ = PropertiesSetterActionEnabled;
            }
        }

        ImageReference mSceneIcon;
        [NodeValue(Hidden = true)]
        public ImageReference SceneIcon
        {
            get { return mSceneIcon; }
            set
            {
                mSceneIcon = value;
                OnPropertyChanged("SceneIcon");
            }
        }

        /// <summary>
        /// Milliseconds to pause after each enabled value; zero or negative makes Run execute all
        /// values synchronously with no thread.
        /// </summary>
        int mDelay;
        [NodeSetting(DisplayName = "Delay", Description = "Between command delay in milliseconds.")]
        public int Delay
        {
            get { return mDelay; }
            set
            {
                mDelay = value;
                OnPropertyChanged("Delay");
            }
        }

        SceneParameters mSettings;
        [NodeSetting(DisplayName = "Settings", Description = "Scene parameters.", ConfigControl = "Tasks.Config.SceneCommandEditors.SceneListControl")]
        public SceneParameters Settings
        {
            get { return mSettings; }
            set
            {
                mSettings = value;
                OnPropertyChanged("Settings");
            }
        }

        bool mState;
        [NodeValue(DisplayName = "State", Description = "Current state of the scene. State is true if all object values match scene values.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
        public bool State
        {
            get { return mState; }
            protected set
            {
                mState = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// With Delay 0, all values execute on the caller's thread before Run returns; with Delay
        /// 500, Run returns at once and the worker spaces enabled values 500 ms apart.
        /// </summary>
        [NodeFunction(DisplayName = "Run", Description = "Executes the scene. All device properties that are included in the scene are set to their preset or learned values.")]
        public virtual void Run()
        {
            if (Delay > 0)
            {
                StartRunningThread();
                return;
            }

            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Execute();
            }
        }

        private void StartRunningThread()
        {
            // A Run or trigger arriving while a worker is still active is ignored rather than
            // queued.
            if (!mRunning)
            {
                mRunning = true;
                mRunningThread = new Thread(ExecuteCommands);
                mRunningThread.Start();
            }
        }

        private void ExecuteCommands()
        {
            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Execute();

                // Only enabled values are followed by a pause, so disabled values add no delay to
                // the sequence.
                if (sceneValue.Enabled)
                {
                    lock (MonitorObj)
                    {
                        // Monitor.Wait releases the lock while waiting and returns after Delay ms
                        // or on a Pulse, whichever comes first.
                        Monitor.Wait(MonitorObj, TimeSpan.FromMilliseconds(Delay));
                    }
                }

                // The flag is checked only after the pause, so an abort waits for the current
                // value and its delay to finish.
                if (mIsAborting)
                {
                    mRunning = false;
                    mIsAborting = false;
                    return;
                }
            }

            mRunning = false;
        }

        /// <summary>
        /// Copies each referenced device value into its scene value, so the scene now matches by
        /// construction and State is set true without calling SetState.
        /// </summary>
        [NodeFunction(DisplayName = "Learn", Description = "Learns scene form current values. The preset values of all device properties that are included in the scene are set to their current status.")]
        public virtual void Learn()
        {
            foreach (SceneValue sceneValue in Settings.Values)
            {
                ValueReference reference = sceneValue.Reference;
                sceneValue.Value = reference.Value;
            }

            State = true;
            Host.ForcePropertyChange("State");
        }

        /// <summary>
        /// Builds a new parameter set from clones, so Settings itself keeps its preset values while
        /// the returned copy holds the current device values.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public SceneParameters LearnSettings()
        {
            var learned = new SceneParameters()
            {
                AllowSceneRename = Settings.AllowSceneRename,
                SceneName = SceneName,
                Icon = SceneIcon,
            };

            foreach (SceneValue sceneValue in Settings.Values)
            {
                var copy = (SceneValue)((GenericObject)sceneValue).Clone();
                ValueReference reference = sceneValue.Reference;
                copy.Value = reference.Value;
                // Each clone is initialised against the host before being returned, so its
                // Reference is usable by the caller.
                copy.Init(Host, null);
                learned.Values.Add(copy);
            }

            return learned;
        }

        /// <summary>
        /// Applies the incoming values straight to the devices for a preview; every enabled value
        /// is initialised before the first one is written, so a failing Init stops the test before
        /// any device changes.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void TestSettings(SceneParameters value)
        {
            var testParameters = new SceneParameters()
            {
                Values = Settings.Values,
            };
            testParameters.ConvertValues(value);

            foreach (SceneValue sceneValue in testParameters.Values)
            {
                if (sceneValue.Enabled)
                {
                    sceneValue.Init(Host, null);
                }
            }

            foreach (SceneValue sceneValue in testParameters.Values)
            {
                if (sceneValue.Enabled)
                {
                    sceneValue.Reference.Value = sceneValue.Value;
                }
            }
        }

        [NodeFunction(Hidden = true)]
        public SceneParameters GetSettings()
        {
            Settings.SceneName = SceneName;
            Settings.Icon = SceneIcon;
            return Settings;
        }

        /// <summary>
        /// Replaces the scene's values from the client copy, then re-inits them, recomputes State
        /// and pushes the new Settings out before taking name and icon from them.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SetSettings(SceneParameters settings)
        {
            // Values absent from the incoming list are dropped only when it is shorter;
            // List.Contains matches by Equals.
            if (Settings.Values.Count > settings.Values.Count)
            {
                Settings.Values.RemoveAll(sv => !settings.Values.Contains(sv));
            }

            Settings.ConvertValues(settings);
            Settings.Init(Host, null);
            SetState();
            Host.ForcePropertyChange("Settings");

            SceneName = Settings.SceneName;
            SceneIcon = Settings.Icon;
        }

        /// <summary>
        /// Full replacement: handlers leave the old references first so no removed value keeps
        /// calling SetState, the parameter host is stopped and restarted synchronously around the
        /// conversion, and handlers are added to the new references last.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SetSettings2(SceneParameters settings)
        {
            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Reference.PropertyChanged -= Reference_PropertyChanged;
            }

            Settings.HostAbort();
            Settings.HostStopAsync().GetAwaiter().GetResult();
            Settings.ConvertValues2(settings);
            // Unlike SetSettings, this passes the scene itself as the second Init argument.
            Settings.Init(Host, this);
            Settings.HostStartAsync().GetAwaiter().GetResult();

            SetState();
            Host.ForcePropertyChange("Settings");

            SceneName = Settings.SceneName;
            SceneIcon = Settings.Icon;

            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Reference.PropertyChanged += Reference_PropertyChanged;
            }
        }

        Triggers mTriggers;
        [NodeSetting(DisplayName = "Triggers", Description = "List of input triggers.", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor")]
        public Triggers Triggers
        {
            get { return mTriggers; }
            set
            {
                mTriggers = value;
                OnPropertyChanged("Triggers");
            }
        }

        /// <summary>
        /// Writes the saved name to the field, so loading it raises no SceneName change; the saved
        /// icon falls back to the one made in OnCreate.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            mSceneName = (string)Host.GetSavedValue("SceneName", "");
            SceneIcon = (ImageReference)Host.GetSavedValue("SceneIcon", SceneIcon);
            Settings.AllowSceneRename = AllowSceneRename;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // State is computed once at start so it is correct before the first device change
            // arrives.
            SetState();

            if (Triggers != null)
            {
                Triggers.Triggered += OnTriggerTriggered;
            }

            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Reference.PropertyChanged += Reference_PropertyChanged;
            }
        }

        /// <summary>
        /// Mirrors OnStartAsync, so a later start does not add handlers twice.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (Triggers != null)
            {
                Triggers.Triggered -= OnTriggerTriggered;
            }

            foreach (SceneValue sceneValue in Settings.Values)
            {
                sceneValue.Reference.PropertyChanged -= Reference_PropertyChanged;
            }
        }

        /// <summary>
        /// Aborting first lets the new worker start, since StartRunningThread does nothing while
        /// mRunning is set; a trigger therefore restarts the sequence from its first value.
        /// </summary>
        private void OnTriggerTriggered()
        {
            OnAbort();
            StartRunningThread();
        }

        protected override void OnAbort()
        {
            base.OnAbort();

            if (mRunning)
            {
                if (mRunningThread.IsAlive)
                {
                    mIsAborting = true;
                    // Blocks the caller until the worker has finished its current value and delay,
                    // so this can take up to Delay ms plus one Execute.
                    mRunningThread.Join();
                }
                mRunning = false;
            }
        }

        private void Reference_PropertyChanged(string deviceName, string propertyName, object value)
        {
            SetState();
        }

        /// <summary>
        /// Counts enabled values that have a reference; for example 3 counted with 2 matching gives
        /// false, and 0 counted also gives false, so an empty scene never reports true.
        /// </summary>
        private void SetState()
        {
            int matching = 0;
            int total = 0;

            foreach (SceneValue sceneValue in Settings.Values)
            {
                if (sceneValue.Reference != null && sceneValue.Enabled)
                {
                    // Color values are compared with the Color equality operator; other values use
                    // Equals on the preset, so a null preset never matches.
                    Color sceneColor = sceneValue.Value as Color;
                    if (sceneColor != null && sceneValue.Reference.Value is Color)
                    {
                        Color referenceColor = (Color)sceneValue.Reference.Value;
                        if (sceneColor == referenceColor)
                        {
                            matching++;
                        }
                    }
                    else if (sceneValue.Value != null && sceneValue.Value.Equals(sceneValue.Reference.Value))
                    {
                        matching++;
                    }
                    total++;
                }
            }

            // State is written only when it changes, so repeated device events raise no redundant
            // notifications.
            if (matching == total && total != 0)
            {
                if (!State)
                {
                    State = true;
                }
            }
            else if (State)
            {
                State = false;
            }
        }
    }
}
