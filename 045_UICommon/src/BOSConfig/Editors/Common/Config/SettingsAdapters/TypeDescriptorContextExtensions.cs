using System;
using System.ComponentModel;
using BOSCommon.Node.Common;

namespace BOSConfig.Editors.Common.Config.SettingsAdapters
{
    public static class TypeDescriptorContextExtensions
    {
        /// <summary>
        /// The node a settings grid's editor works on: the Host of the grid's settings adapter (the context's
        /// instance, the first of several when the grid edits several objects); null without one.
        /// </summary>
        public static NodeHost GetHostFromContext(this ITypeDescriptorContext context)
        {
            object adapter = context.Instance is Array several && several.Length > 0 ? several.GetValue(0) : context.Instance;
            return adapter?.GetType().GetProperty("Host")?.GetValue(adapter, null) as NodeHost;
        }
    }
}
