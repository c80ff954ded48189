using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;

namespace BOSCommon.References
{
    /// <summary>
    /// Reference to a function of a node: the node's path and the [NodeFunction]'s name. Programs,
    /// schedules and buttons run it with their stored arguments.
    /// </summary>
    [Serializable]
    public partial class FunctionReference : ReferenceBase
    {
        private string mFunctionName;

        public FunctionReference()
        {
        }

        public FunctionReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [SettingInfo]
        public string FunctionName
        {
            get { return mFunctionName; }
            set
            {
                mFunctionName = value;
                OnPropertyChanged("FunctionName");
            }
        }

        /// <summary>
        /// Runs the function with the arguments; nothing happens while nothing is referenced.
        /// </summary>
        public object ExecuteFunction(List<object> parameters)
        {
            if (ReferencedHost == null || string.IsNullOrEmpty(FunctionName))
            {
                return null;
            }
            return ReferencedHost.CallFunction(FunctionName, (parameters ?? new List<object>()).ToArray());
        }

        /// <summary>
        /// Runs the function on a thread of its own, so the caller does not wait for it; an error is
        /// reported on the referenced node.
        /// </summary>
        public void ExecuteFunctionNewThread(List<object> parameters = null)
        {
            new System.Threading.Thread(() =>
            {
                try
                {
                    ExecuteFunction(parameters);
                }
                catch (Exception ex)
                {
                    ReferencedHost?.Exception("Error running function " + FunctionName + ".", ex);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The arguments matched to the function's parameters: one per parameter, converted to its
        /// type where they can be, a missing one given the type's default. Null when nothing is
        /// referenced; the list as it is when the function is unknown.
        /// </summary>
        public List<object> GetFunctionParameters(List<object> parameters)
        {
            if (ReferencedHost == null)
            {
                return null;
            }
            ParameterTypeInfo[] declared = ReferencedHost.GetFunctionParameters(FunctionName);
            if (declared == null)
            {
                return parameters;
            }
            var result = new List<object>();
            for (int i = 0; i < declared.Length; i++)
            {
                Type type = Type.GetType(declared[i].Type);
                object value = parameters != null && i < parameters.Count ? parameters[i] : null;
                result.Add(type == null ? value : ConvertTo(value, type));
            }
            return result;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value != null && type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertFrom(value.GetType()))
                {
                    try
                    {
                        return converter.ConvertFrom(value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return type == typeof(string) ? "" : type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }
    }
}
