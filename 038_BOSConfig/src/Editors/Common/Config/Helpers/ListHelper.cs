using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Helpers.Serialization;

namespace BOSConfig.Editors.Common.Config.Helpers
{
    /// <summary>Keeps one list in step with another (scene and variable group values synced with a reference).</summary>
    public static class ListHelper
    {
        /// <summary>
        /// Brings target in step with source by key: items of source missing in target are added
        /// (as copies); with keepOnlySource (the "sync list" option) items of target missing in
        /// source are removed; items in both are passed to merge(source item, target item).
        /// Returns true when target changed.
        /// </summary>
        public static bool SyncByKey<T>(this List<T> source, List<T> target, Func<T, string> key, bool keepOnlySource, Action<T, T> merge = null)
        {
            bool changed = false;
            var sourceByKey = new Dictionary<string, T>();
            foreach (T item in source)
            {
                sourceByKey[key(item)] = item;
            }

            if (keepOnlySource)
            {
                changed |= target.RemoveAll(item => !sourceByKey.ContainsKey(key(item))) > 0;
            }

            var targetKeys = new HashSet<string>(target.Select(key));
            foreach (KeyValuePair<string, T> item in sourceByKey)
            {
                if (targetKeys.Contains(item.Key))
                {
                    if (merge != null)
                    {
                        merge(item.Value, target.First(t => key(t) == item.Key));
                        changed = true;
                    }
                }
                else
                {
                    target.Add(BosSerializer.Clone(item.Value));
                    changed = true;
                }
            }

            return changed;
        }
    }
}
