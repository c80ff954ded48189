using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace BOSCommon.Helpers.Serialization
{
    /// <summary>
    /// The JSON serializer of the configuration and of the values passed to and from clients.
    /// Objects that implement ISerializable (nodes, NodeHost, settings objects) are written through
    /// GetObjectData and read back through their (SerializationInfo, StreamingContext)
    /// constructor; other objects by their public properties. Types are written as
    /// "Namespace.Type, Assembly" wherever the declared type does not name them, and resolved
    /// against the assemblies loaded in the process.
    /// </summary>
    public static partial class BosSerializer
    {
        private static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            SerializationBinder = new BosSerializationBinder(),
            ContractResolver = new BosContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.DateTime,
            // A configuration tree nests far deeper than Json.NET's default limit of 64.
            MaxDepth = null,
        };

        /// <summary>Ending of the entry that holds the type of a value stored by AddTypedValue.</summary>
        public const string TypeSuffix = "$Type";

        /// <summary>
        /// Node type created in place of a node whose type can't be loaded (e.g. its assembly is
        /// missing). It must derive from NodeBase and implement IUnresolvedNode; it keeps the
        /// node's stored data so that saving writes it back unchanged. Null: such a node fails
        /// the load.
        /// </summary>
        public static Type UnresolvedNodeType { get; set; }

        /// <summary>The object as JSON.</summary>
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, mSettings);
        }

        /// <summary>Writes the object as UTF-8 JSON to the stream (the stream stays open).</summary>
        public static void SerializeStream(object obj, Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 65536, true))
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                JsonSerializer.Create(mSettings).Serialize(jsonWriter, obj);
            }
        }

        /// <summary>The object read from JSON.</summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, mSettings);
        }

        /// <summary>An object of the given type read from JSON.</summary>
        public static object Deserialize(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type, mSettings);
        }

        /// <summary>Reads an object from UTF-8 JSON in the stream (the stream stays open).</summary>
        public static T DeserializeStream<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 65536, true))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return JsonSerializer.Create(mSettings).Deserialize<T>(jsonReader);
            }
        }

        /// <summary>A deep copy made by a JSON round trip.</summary>
        public static T Clone<T>(T obj)
        {
            if (obj == null)
            {
                return default;
            }

            return (T)Deserialize(Serialize(obj), obj.GetType());
        }

        /// <summary>The type as "Namespace.Type, Assembly" (assembly-qualified names for generic arguments).</summary>
        public static string GetTypeName(Type type)
        {
            if (type == null)
            {
                return null;
            }

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                string args = string.Join(",", type.GetGenericArguments().Select(t => "[" + GetTypeName(t) + "]"));
                return type.GetGenericTypeDefinition().FullName + "[" + args + "], " + type.Assembly.GetName().Name;
            }

            if (type.IsArray)
            {
                string element = GetTypeName(type.GetElementType());
                int split = element.LastIndexOf(", ", StringComparison.Ordinal);
                return element.Substring(0, split) + "[]" + element.Substring(split);
            }

            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Finds a type by "Namespace.Type, Assembly" among the loaded assemblies first, then by
        /// loading the assembly. Null when it can't be found.
        /// </summary>
        public static Type ResolveType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            try
            {
                return Type.GetType(typeName, ResolveAssembly, ResolveTypeInAssembly, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Assembly ResolveAssembly(AssemblyName name)
        {
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
            {
                return loaded;
            }

            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type ResolveTypeInAssembly(Assembly assembly, string typeName, bool ignoreCase)
        {
            if (assembly != null)
            {
                return assembly.GetType(typeName, false, ignoreCase);
            }

            // No assembly named: the core library, then every loaded assembly.
            return Type.GetType(typeName, false, ignoreCase)
                   ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false, ignoreCase)).FirstOrDefault(t => t != null);
        }

        /// <summary>The names of the entries stored in a SerializationInfo.</summary>
        public static HashSet<string> GetNames(SerializationInfo info)
        {
            var names = new HashSet<string>();
            SerializationInfoEnumerator e = info.GetEnumerator();
            while (e.MoveNext())
            {
                names.Add(e.Name);
            }

            return names;
        }

        /// <summary>
        /// Stores a value of any type together with its type name ("name" and "name$Type"), so
        /// it is read back with its exact type (an int stays an int, an enum an enum).
        /// </summary>
        public static void AddTypedValue(SerializationInfo info, string name, object value)
        {
            info.AddValue(name + TypeSuffix, value == null ? null : GetTypeName(value.GetType()));
            info.AddValue(name, value, value == null ? typeof(object) : value.GetType());
        }

        /// <summary>
        /// Reads a value stored by AddTypedValue. A value whose type can't be found is returned
        /// as null.
        /// </summary>
        public static object GetTypedValue(SerializationInfo info, string name)
        {
            HashSet<string> names = GetNames(info);
            if (!names.Contains(name))
            {
                return null;
            }

            string typeName = names.Contains(name + TypeSuffix) ? info.GetString(name + TypeSuffix) : null;
            if (typeName == null)
            {
                return info.GetValue(name, typeof(object));
            }

            Type type = ResolveType(typeName);
            return type == null ? null : info.GetValue(name, type);
        }

        /// <summary>The stored entry as JSON text, whatever type it holds (null when missing).</summary>
        public static string GetRawValue(SerializationInfo info, string name)
        {
            SerializationInfoEnumerator e = info.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Name == name)
                {
                    return e.Value is JToken token ? token.ToString(Formatting.None) : Serialize(e.Value);
                }
            }

            return null;
        }

        /// <summary>Stores JSON text as it is (it is written unchanged into the output).</summary>
        public static void AddRawValue(SerializationInfo info, string name, string json)
        {
            info.AddValue(name, json == null ? null : ParseToken(json));
        }

        /// <summary>The data of a node whose type could not be loaded, as JSON {"Type": typeName, "NodeObject": raw}.</summary>
        public static string PackUnresolved(string typeName, string rawJson)
        {
            var o = new JObject
            {
                ["Type"] = typeName,
                ["NodeObject"] = rawJson == null ? JValue.CreateNull() : ParseToken(rawJson),
            };
            return o.ToString(Formatting.None);
        }

        /// <summary>Splits what PackUnresolved made.</summary>
        public static void UnpackUnresolved(string json, out string typeName, out string rawJson)
        {
            JObject o = JObject.Parse(json);
            typeName = (string)o["Type"];
            rawJson = o["NodeObject"]?.ToString(Formatting.None);
        }

        /// <summary>
        /// Converts a value to the given type: unchanged when it already fits, enums from their
        /// number or name, IConvertible values by Convert, anything else through JSON.
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            if (type == null || type == typeof(object))
            {
                return value;
            }

            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), System.Globalization.CultureInfo.InvariantCulture));
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && target != typeof(string) || target == typeof(string) && value is IConvertible && !(value is JToken))
            {
                return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }

            JToken jtoken = value as JToken ?? ParseToken(Serialize(value));
            return jtoken.ToObject(type, JsonSerializer.Create(mSettings));
        }

        /// <summary>Reads JSON text as it is (dates stay text), at any depth.</summary>
        private static JToken ParseToken(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { MaxDepth = null, DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>Resolves stored type names against the loaded assemblies.</summary>
        private class BosSerializationBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                Type type = ResolveType(assemblyName == null ? typeName : typeName + ", " + assemblyName);
                if (type == null)
                {
                    throw new JsonSerializationException($"Type '{typeName}, {assemblyName}' not found.");
                }

                return type;
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                string name = GetTypeName(serializedType);
                int split = name.LastIndexOf(", ", StringComparison.Ordinal);
                typeName = name.Substring(0, split);
                assemblyName = name.Substring(split + 2);
            }
        }

        /// <summary>Serializes every ISerializable type through its ISerializable members, with or without [Serializable].</summary>
        private class BosContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (typeof(ISerializable).IsAssignableFrom(objectType) && !objectType.IsAbstract && !objectType.IsInterface
                    && !typeof(Exception).IsAssignableFrom(objectType) && objectType.Namespace != null && !objectType.Namespace.StartsWith("System"))
                {
                    JsonISerializableContract contract = CreateISerializableContract(objectType);
                    ConstructorInfo parameterless = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (contract.ISerializableCreator == null && parameterless != null && typeof(BOSCommon.Object.GenericObject).IsAssignableFrom(objectType))
                    {
                        // A settings object without the (SerializationInfo, StreamingContext) constructor is made with its parameterless one, then its settings are restored.
                        MethodInfo restore = typeof(BOSCommon.Object.GenericObject).GetMethod("RestoreSettings", BindingFlags.Instance | BindingFlags.NonPublic);
                        contract.ISerializableCreator = args =>
                        {
                            object created = parameterless.Invoke(null);
                            restore.Invoke(created, args);
                            return created;
                        };
                    }

                    return contract;
                }

                return base.CreateContract(objectType);
            }
        }
    }
}
