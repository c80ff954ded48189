using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Obsolete;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// Base of every node type. A node is the object behind one NodeHost of the configuration
    /// tree: its [NodeSetting] properties are stored with the configuration, its [NodeValue]
    /// properties are live states (saved too unless PersistToDatabase is false) and its
    /// [NodeFunction] methods can be called by name.
    /// <para>Lifecycle: OnCreate (only when the node is new), OnConvert (only when it was loaded),
    /// OnInit, OnStartAsync, then MinuteTick every minute, and OnStopAsync.</para>
    /// </summary>
    [Serializable]
    public partial class NodeBase : HostObject
    {
        private const string SettingsEntry = "NodeSettings";
        private const string ValuesEntry = "NodeValues";

        [NonSerialized]
        private Dictionary<string, object> mSavedValues = new Dictionary<string, object>();

        [NonSerialized]
        private List<string> mLoadErrors = new List<string>();

        [NonSerialized]
        private bool mLoaded;

        [NonSerialized]
        private bool mLoggingLocked;

        [NonSerialized]
        private bool mLogDeviceExceptions = true;

        public NodeBase()
        {
        }

        /// <summary>
        /// Loads the node: applies the stored settings by property name (after IConvertSettings,
        /// and under SettingInfo.OldSerName when a property's own name is missing) and keeps the
        /// stored values for NodeHost.GetSavedValue (after IConvertValues).
        /// </summary>
        public NodeBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region Lifecycle

        /// <summary>Called after a stored node was loaded, before OnInit, to migrate old data.</summary>
        public virtual void OnConvert()
        {
        }

        /// <summary>Starts the node: the HostObjects in its settings (a program's triggers), then OnStartAsync.</summary>
        public virtual Task StartAsync()
        {
            return HostStartAsync();
        }

        /// <summary>Stops the node: OnStopAsync, then the HostObjects in its settings.</summary>
        public virtual Task StopAsync()
        {
            return HostStopAsync();
        }

        /// <summary>Called when the node starts, after every node of the tree was initialised.</summary>
        protected override Task OnStartAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Called when the node stops.</summary>
        protected override Task OnStopAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Called every minute while the node runs, with the current local time.</summary>
        public virtual void MinuteTick(DateTime time)
        {
        }

        /// <summary>Called when the system clock was set back, with the new current time.</summary>
        public virtual void ClockSentBackInTime(DateTime currentTime)
        {
        }

        /// <summary>Closes the node's own database connections (nodes that log to a database override it).</summary>
        public virtual void DisconnectDatabase()
        {
        }

        /// <summary>While locked, the node writes nothing to its log database.</summary>
        public virtual void SetLoggingLock(bool locked)
        {
            mLoggingLocked = locked;
        }

        /// <summary>True while SetLoggingLock(true) holds the node's logging.</summary>
        public bool LoggingLocked
        {
            get { return mLoggingLocked; }
        }

        /// <summary>Registers the node's translatable texts with the Translations node (nodes with texts override it).</summary>
        public virtual void RegisterTranslations()
        {
        }

        #endregion

        #region Settings and values

        /// <summary>The node's settings with their current values and attributes.</summary>
        public List<NodeSettingData> NodeSettings
        {
            get { return GetSettingProperties().Select(p => new NodeSettingData(p, this)).ToList(); }
            set { ApplySettings(value); }
        }

        /// <summary>The node's values with their current values and attributes.</summary>
        public List<NodeValueData> NodeValues
        {
            get { return GetValueProperties().Select(p => new NodeValueData(p, this)).ToList(); }
        }

        /// <summary>The public [NodeSetting] properties of the node's type.</summary>
        public IEnumerable<PropertyInfo> GetSettingProperties()
        {
            return GetProperties(GetType(), typeof(NodeSettingAttribute));
        }

        /// <summary>The public [NodeValue] properties of the node's type.</summary>
        public IEnumerable<PropertyInfo> GetValueProperties()
        {
            return GetProperties(GetType(), typeof(NodeValueAttribute));
        }

        /// <summary>The public [NodeFunction] methods of the node's type.</summary>
        public IEnumerable<MethodInfo> GetFunctionMethods()
        {
            return GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.IsDefined(typeof(NodeFunctionAttribute), true));
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type, Type attribute)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.IsDefined(attribute, true));
        }

        /// <summary>Values stored with the node when it was loaded, by name (after IConvertValues).</summary>
        internal Dictionary<string, object> SavedValues
        {
            get { return mSavedValues; }
        }

        /// <summary>True when the node was loaded from storage, false when it was created new.</summary>
        public bool Loaded
        {
            get { return mLoaded; }
        }

        /// <summary>Settings that could not be applied on load ("name: reason"); NodeHost reports them at init.</summary>
        internal List<string> LoadErrors
        {
            get { return mLoadErrors; }
        }

        /// <summary>
        /// Stores the settings and the persisted values as lists of NodeSettingData and NodeValueData.
        /// A loaded node not yet initialised stores the values it was loaded with (its OnInit takes them).
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            List<NodeSettingData> settings = GetSettingProperties()
                .Where(p => p.CanRead && p.CanWrite)
                .Select(p => new NodeSettingData(p.Name, p.GetValue(this, null)))
                .ToList();
            bool pending = mLoaded && Host?.Initialized != true;
            List<NodeValueData> values = GetValueProperties()
                .Where(p => p.CanRead && p.GetCustomAttribute<NodeValueAttribute>(true).PersistToDatabase)
                .Select(p => new NodeValueData(p.Name, pending && mSavedValues.TryGetValue(p.Name, out object saved) ? saved : p.GetValue(this, null)))
                .ToList();

            info.AddValue(SettingsEntry, settings);
            info.AddValue(ValuesEntry, values);
        }

        protected override void RestoreSettings(SerializationInfo info, StreamingContext context)
        {
            mSavedValues = new Dictionary<string, object>();
            mLoadErrors = new List<string>();
            mLoaded = true;

            HashSet<string> names = BosSerializer.GetNames(info);
            List<NodeSettingData> settings = names.Contains(SettingsEntry)
                ? (List<NodeSettingData>)info.GetValue(SettingsEntry, typeof(List<NodeSettingData>)) ?? new List<NodeSettingData>()
                : new List<NodeSettingData>();
            List<NodeValueData> values = names.Contains(ValuesEntry)
                ? (List<NodeValueData>)info.GetValue(ValuesEntry, typeof(List<NodeValueData>)) ?? new List<NodeValueData>()
                : new List<NodeValueData>();

            if (this is IConvertSettings convertSettings)
            {
                settings = convertSettings.ConvertSettings(settings) ?? settings;
            }

            if (this is IConvertValues convertValues)
            {
                values = convertValues.ConvertValues(values) ?? values;
            }

            ApplySettings(settings);

            foreach (NodeValueData value in values.Where(v => v?.Name != null))
            {
                mSavedValues[value.Name] = value.Value;
            }
        }

        /// <summary>Sets each setting property from the data of its name, or of its OldSerName.</summary>
        private void ApplySettings(List<NodeSettingData> settings)
        {
            var byName = new Dictionary<string, NodeSettingData>();
            foreach (NodeSettingData data in settings.Where(s => s?.Name != null))
            {
                byName[data.Name] = data;
            }

            foreach (PropertyInfo property in GetSettingProperties().Where(p => p.CanWrite))
            {
                if (!byName.TryGetValue(property.Name, out NodeSettingData data))
                {
                    string oldName = property.GetCustomAttribute<NodeSettingAttribute>(true).OldSerName;
                    if (oldName == null || !byName.TryGetValue(oldName, out data))
                    {
                        continue;
                    }
                }

                try
                {
                    property.SetValue(this, BosSerializer.ConvertValue(data.Value, property.PropertyType), null);
                }
                catch (Exception ex)
                {
                    mLoadErrors.Add(property.Name + ": " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        #endregion

        #region Notification and logging

        /// <summary>Raises PropertyChanged and tells the host, which passes the change on to the tree's listeners.</summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            Host?.OnNodePropertyChanged(propertyName);
        }

        /// <summary>Raises the change of a property from the host (NodeHost.ForcePropertyChange).</summary>
        internal void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        [NonSerialized]
        private KeyValuePair<string, object>? mChangedValue;

        /// <summary>Raises the change of a value; while it is raised, the value read (NodeHost.GetValue) is the one given.</summary>
        internal void RaiseValueChanged(string name, object value)
        {
            var outer = mChangedValue;
            mChangedValue = new KeyValuePair<string, object>(name, value);
            try
            {
                OnPropertyChanged(name);
            }
            finally
            {
                mChangedValue = outer;
            }
        }

        /// <summary>The value of the [NodeValue] property: the one RaiseValueChanged gives while it raises its change.</summary>
        internal object GetValue(PropertyInfo property)
        {
            return mChangedValue?.Key == property.Name ? mChangedValue.Value.Value : property.GetValue(this, null);
        }

        /// <summary>Raises the change of a property whose value changed in place (its setter did not run).</summary>
        public void ForcePropertyChange(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Reports an error of the device behind the node to the device log. After one is
        /// written, further ones are dropped until LogDeviceExceptions(true) (e.g. when the
        /// connection is back), so a lost device does not flood the log.
        /// </summary>
        public void DeviceException(string message, Exception exception = null)
        {
            if (!mLogDeviceExceptions)
            {
                return;
            }

            mLogDeviceExceptions = false;
            Host?.Server?.LogDeviceMessage(MessageType.Exception, GetType().Assembly.GetName().Name, Host.Path, message, exception);
        }

        /// <summary>Lets DeviceException write to the log again (or stops it, with false).</summary>
        public void LogDeviceExceptions(bool enable = true)
        {
            mLogDeviceExceptions = enable;
        }

        /// <summary>Writes a line to the debug log, marked with its source and the node's path.</summary>
        public void WriteDebug(DebugLogSourceType sourceType, string message)
        {
            if (!DebugLog.DebugEnabled)
            {
                return;
            }

            Host?.Server?.Debug($"[{sourceType}] {Host.Path}: {message}");
        }

        /// <summary>Writes a line with its data (e.g. a received packet) to the debug log.</summary>
        public void WriteDebug(DebugLogSourceType sourceType, string message, string data)
        {
            WriteDebug(sourceType, string.IsNullOrEmpty(data) ? message : message + ": " + data);
        }

        /// <summary>Writes a line with bytes, shown as a driver of the given debug type shows them (hex unless text).</summary>
        public void WriteDebug(DebugLogSourceType sourceType, string message, byte[] data, Drivers.Common.DebugType type)
        {
            WriteDebug(sourceType, message, data == null ? "" : type == Drivers.Common.DebugType.Ascii || type == Drivers.Common.DebugType.Text ? System.Text.Encoding.UTF8.GetString(data) : BitConverter.ToString(data));
        }

        /// <summary>Writes a line and bytes (as hex) to the debug log.</summary>
        public void WriteDebug(DebugLogSourceType sourceType, string message, byte[] data)
        {
            WriteDebug(sourceType, message, data == null ? "" : BitConverter.ToString(data));
        }

        #endregion
    }
}
