using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Object
{
    /// <summary>
    /// Base of the configuration's settings objects. Every public property marked with
    /// [SettingInfo] is stored by name when the object is serialized and restored by name when it
    /// is loaded; a value missing under its name is looked up under SettingInfo.OldSerName.
    /// </summary>
    [Serializable]
    public class GenericObject : INotifyPropertyChanged, ISerializable, ICloneable
    {
        /// <summary>Raised after a property changed.</summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public GenericObject()
        {
        }

        /// <summary>Loads the object from its serialized settings.</summary>
        public GenericObject(SerializationInfo info, StreamingContext context)
        {
            RestoreSettings(info, context);
        }

        /// <summary>
        /// Runs OnCreate: the object is new (not loaded). A new node gets it when it is added to
        /// the tree; other objects call it from their parameterless constructor.
        /// </summary>
        protected internal void Initialize()
        {
            OnCreate();
        }

        /// <summary>Sets the defaults of a new object (not called for a loaded one).</summary>
        protected virtual void OnCreate()
        {
        }

        /// <summary>The type as "Namespace.Type, Assembly", the form the configuration stores type names in.</summary>
        public string TypeString
        {
            get { return BosSerializer.GetTypeName(GetType()); }
        }

        /// <summary>Raises PropertyChanged for the named property.</summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Converts a setting's value stored by an older version (under its OldSerName) to what the
        /// property holds now; the value as it is by default.
        /// </summary>
        protected virtual object ConvertSetting(string name, object value)
        {
            return value;
        }

        /// <summary>A deep copy made by serializing the object and loading it again.</summary>
        public virtual object Clone()
        {
            return BosSerializer.Clone(this);
        }

        /// <summary>Stores every [SettingInfo] property by name (object-typed ones with their value's type).</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            foreach (PropertyInfo property in GetSettingProperties(GetType()))
            {
                object value = property.GetValue(this, null);
                if (KeepsValueType(property.PropertyType))
                {
                    BosSerializer.AddTypedValue(info, property.Name, value);
                }
                else
                {
                    info.AddValue(property.Name, value, property.PropertyType);
                }
            }
        }

        /// <summary>
        /// Sets every [SettingInfo] property found in the serialized data. Properties without a
        /// stored value keep the value their initialiser gave them.
        /// </summary>
        protected virtual void RestoreSettings(SerializationInfo info, StreamingContext context)
        {
            HashSet<string> names = BosSerializer.GetNames(info);
            foreach (PropertyInfo property in GetSettingProperties(GetType()))
            {
                string name = property.Name;
                if (!names.Contains(name))
                {
                    name = property.GetCustomAttribute<SettingInfoAttribute>(true).OldSerName;
                    if (name == null || !names.Contains(name))
                    {
                        continue;
                    }
                }

                if (property.CanWrite)
                {
                    object value;
                    if (names.Contains(name + BosSerializer.TypeSuffix))
                    {
                        value = BosSerializer.GetTypedValue(info, name);
                    }
                    else if (name == property.Name)
                    {
                        value = info.GetValue(name, property.PropertyType);
                    }
                    else
                    {
                        // A value stored under an older name may be of an older type: the object
                        // converts it (ConvertSetting), else it is converted to the property's type.
                        value = ConvertSetting(property.Name, info.GetValue(name, typeof(object)));
                        if (value != null && !property.PropertyType.IsInstanceOfType(value))
                        {
                            value = BosSerializer.ConvertValue(value, property.PropertyType);
                        }
                    }

                    property.SetValue(this, value, null);
                }
            }
        }

        /// <summary>
        /// A property of type object or of an interface type may hold a number or an enum, which
        /// would read back as another type: such values are stored with their type.
        /// </summary>
        private static bool KeepsValueType(Type propertyType)
        {
            return propertyType == typeof(object) || propertyType.IsInterface;
        }

        /// <summary>The public properties of a type marked with [SettingInfo].</summary>
        public static IEnumerable<PropertyInfo> GetSettingProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(SettingInfoAttribute), true));
        }
    }
}
