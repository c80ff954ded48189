using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BOSCommon.Helpers.Translations;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Object;
using BOSCommon.References.Common;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>
        /// The configurator's session while the tree is open in the configurator; null in the
        /// server, where nodes then do their run-time work.
        /// </summary>
        public IConfig Config { get; set; }

        /// <summary>
        /// Registers a text of this node (a name, a menu text) with the building's translations,
        /// so it can be translated; nothing happens before the translations are loaded.
        /// </summary>
        public void RegisterTranslationString(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Translator.Source?.RegisterTranslationString(Path, text);
            }
        }

        /// <summary>
        /// Folder for the node's own data files (a data logger's database): NodeData\{Id} beside
        /// the configuration file, so it follows the node through renames and moves.
        /// </summary>
        public string DataPath
        {
            get
            {
                string building = string.IsNullOrEmpty(BuildingFilePath)
                    ? System.IO.Path.Combine(BOSCommon.Helpers.Instance.GlobalVariables.ApplicationDataPath, "Building")
                    : System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(BuildingFilePath));
                return System.IO.Path.Combine(building, "NodeData", Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        [NonSerialized]
        private Dictionary<string, Dictionary<string, object>> mValueSettings;

        private Dictionary<string, Dictionary<string, object>> ValueSettings => System.Threading.LazyInitializer.EnsureInitialized(ref mValueSettings);

        /// <summary>
        /// Sets a display setting (a TemplateBase member: Template, Unit, ...) of one of the node's
        /// values, over what its [NodeValue] says; a logger takes them from its input this way.
        /// </summary>
        public void SetValueSetting(string valueName, string settingName, object value)
        {
            lock (ValueSettings)
            {
                if (!ValueSettings.TryGetValue(valueName, out Dictionary<string, object> settings))
                {
                    settings = new Dictionary<string, object>();
                    ValueSettings[valueName] = settings;
                }
                settings[settingName] = value;
            }
            ForcePropertyChange(valueName);
        }

        /// <summary>
        /// A display setting set with SetValueSetting; null when none was set.
        /// </summary>
        public object GetValueSetting(string valueName, string settingName)
        {
            lock (ValueSettings)
            {
                return ValueSettings.TryGetValue(valueName, out Dictionary<string, object> settings) && settings.TryGetValue(settingName, out object value) ? value : null;
            }
        }

        /// <summary>
        /// The references in the settings of the whole tree that point at this node (a user's
        /// theme, a panel's linked node). Each one's Host is the node holding it.
        /// </summary>
        public IEnumerable<ReferenceBase> Usages
        {
            get { return FindUsages().Select(x => x.Reference).ToList(); }
        }

        /// <summary>
        /// Tells the nodes that reference this one that it changed: each raises a change of the
        /// setting that holds the reference, so clients showing it refresh.
        /// </summary>
        public void NotifyUsages()
        {
            foreach (var usage in FindUsages().ToList())
            {
                usage.Reference.Host?.ForcePropertyChange(usage.SettingName);
            }
        }

        /// <summary>
        /// To be called once the node has its new name: the node object and the node references
        /// pointing at it follow the new name.
        /// </summary>
        public void OnRenamed()
        {
            NodeObject?.Rename();
            foreach (var usage in FindUsages().ToList())
            {
                (usage.Reference as BOSCommon.References.NodeReference)?.ObjectRenamed?.Invoke();
            }
        }

        /// <summary>
        /// The stored value of this name as the default's type (see GetSavedValue).
        /// </summary>
        public T GetSavedValue<T>(string name, T defaultValue)
        {
            return GetSavedValue(name, (object)defaultValue) is T value ? value : defaultValue;
        }

        /// <summary>
        /// The [NodeValue] of this name with its current value; null when the node has none.
        /// </summary>
        public NodeValueData GetValueData(string name)
        {
            return NodeObject?.GetValueData(name);
        }

        /// <summary>
        /// The declared type of the [NodeValue] of this name; null when the node has none.
        /// </summary>
        public Type GetValueType(string name)
        {
            return NodeObject?.GetValueProperties().FirstOrDefault(p => p.Name == name)?.PropertyType;
        }

        /// <summary>
        /// The parameters of the [NodeFunction] of this name; null when the node has no such function.
        /// </summary>
        public ParameterTypeInfo[] GetFunctionParameters(string functionName)
        {
            MethodInfo method = NodeObject?.GetFunctionMethods().FirstOrDefault(m => m.Name == functionName);
            return method?.GetParameters().Select(p => new ParameterTypeInfo(p)).ToArray();
        }

        /// <summary>
        /// Starts this node and its subtree again after NodeStopAsync (a panel reloading itself).
        /// </summary>
        public Task NodeStartAsync()
        {
            return StartTreeAsync();
        }

        /// <summary>
        /// Stops this node and its subtree.
        /// </summary>
        public Task NodeStopAsync()
        {
            return StopTreeAsync();
        }

        private IEnumerable<(NodeHost Host, ReferenceBase Reference, string SettingName)> FindUsages()
        {
            return FindUsages(new HashSet<NodeHost> { this });
        }

        /// <summary>The references in the settings of the tree this node is in (also those held deeper, as a message's recipients) that point at one of the targets, with the node holding each.</summary>
        public IEnumerable<(NodeHost Host, ReferenceBase Reference, string SettingName)> FindUsages(HashSet<NodeHost> targets)
        {
            NodeHost root = BuildingNode ?? this;
            foreach (NodeHost host in root)
            {
                if (host.NodeObject == null)
                {
                    continue;
                }
                foreach (PropertyInfo property in host.NodeObject.GetSettingProperties())
                {
                    object value;
                    try
                    {
                        value = property.GetValue(host.NodeObject, null);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (ReferenceBase reference in ReferencesIn(value))
                    {
                        if (reference.ReferencedHost != null && targets.Contains(reference.ReferencedHost))
                        {
                            yield return (host, reference, property.Name);
                        }
                    }
                }
            }
        }

        private static IEnumerable<ReferenceBase> ReferencesIn(object value)
        {
            if (value is ReferenceBase reference)
            {
                yield return reference;
            }
            else if (value is HostObject holder)
            {
                // The objects in a setting (an Addresses' Persons, a program's commands) hold references too.
                foreach (PropertyInfo property in GenericObject.GetSettingProperties(holder.GetType()).Where(p => p.CanRead && p.CanWrite))
                {
                    foreach (ReferenceBase inner in ReferencesIn(property.GetValue(holder, null)))
                    {
                        yield return inner;
                    }
                }
            }
            else if (value is IEnumerable list && !(value is string))
            {
                foreach (object item in list)
                {
                    foreach (ReferenceBase inner in ReferencesIn(item as HostObject))
                    {
                        yield return inner;
                    }
                }
            }
        }
    }
}
