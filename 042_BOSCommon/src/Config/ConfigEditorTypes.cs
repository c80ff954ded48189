using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace BOSCommon.Config
{
    /// <summary>
    /// Finds the configurator's editors, panels and strips that a part names by a string below
    /// the editors' namespace ([NodeSetting] Editor, [NodeInfo] ConfigPanel/ConfigStrip, e.g.
    /// "General.Config.LicenseEditor").
    /// </summary>
    public static class ConfigEditorTypes
    {
        /// <summary>Prefix of the strings of the General area (DorroFen's General node).</summary>
        private const string GeneralArea = "General.";

        /// <summary>
        /// The loaded type (with a parameterless constructor, or one taking a value type: see
        /// NodeSettingData.GetEditor) whose full name ends with the string;
        /// a string of the General area that the configurator has no type for finds DorroFen's own
        /// one ("DorroFen.Config.LicenseEditor"). Null when none is loaded. Each name is looked up once
        /// (a property grid asks for its rows' editors at every paint).
        /// </summary>
        public static Type Find(string name)
        {
            return string.IsNullOrEmpty(name) ? null : sFound.GetOrAdd(name, Search);
        }

        private static readonly ConcurrentDictionary<string, Type> sFound = new ConcurrentDictionary<string, Type>();

        private static Type Search(string name)
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(GetTypes)
                .Where(t => t.FullName != null && (t.GetConstructor(Type.EmptyTypes) ?? t.GetConstructor(new[] { typeof(Type) })) != null).ToArray();
            return types.FirstOrDefault(t => t.FullName.EndsWith("." + name, StringComparison.Ordinal))
                ?? (name.StartsWith(GeneralArea, StringComparison.Ordinal) ? types.FirstOrDefault(t => t.FullName == "DorroFen." + name.Substring(GeneralArea.Length)) : null);
        }

        private static Type[] GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
