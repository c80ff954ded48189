using System;
using System.Runtime.Serialization;

namespace BOSCommon.Helpers.Serialization
{
    /// <summary>
    /// Reads entries of a SerializationInfo that older versions may not have written, or wrote
    /// with another type, without the exceptions the SerializationInfo getters throw.
    /// </summary>
    public static class SerCheck
    {
        /// <summary>
        /// True when the entry exists and its value is of the type (or converts to it).
        /// </summary>
        public static bool HasValue(SerializationInfo info, string name, Type type)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == name)
                {
                    return entry.Value == null ? !type.IsValueType : type.IsInstanceOfType(entry.Value) || TryGet(info, name, type, out _);
                }
            }
            return false;
        }

        /// <summary>
        /// The entry's value as the type; null when it is missing or does not convert.
        /// </summary>
        public static object GetValue(SerializationInfo info, string name, Type type)
        {
            return TryGet(info, name, type, out object value) ? value : null;
        }

        private static bool TryGet(SerializationInfo info, string name, Type type, out object value)
        {
            try
            {
                value = info.GetValue(name, type);
                return true;
            }
            catch (Exception)
            {
                value = null;
                return false;
            }
        }
    }
}
