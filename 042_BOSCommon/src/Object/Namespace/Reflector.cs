using System;

namespace BOSCommon.Object.Namespace
{
    /// <summary>Creates objects of types found at run time.</summary>
    public static class Reflector
    {
        /// <summary>A new object of the type made by its parameterless constructor; null for a null type.</summary>
        public static object CreateInstance(Type type)
        {
            if (type == null)
            {
                return null;
            }

            return Activator.CreateInstance(type, true);
        }

        /// <summary>The type's name as the configuration stores it: "Namespace.Type, Assembly".</summary>
        public static string GetTypeString(Type type)
        {
            return BOSCommon.Helpers.Serialization.BosSerializer.GetTypeName(type);
        }
    }
}
