/*
 * Defines a reference to a function on another node, shown as ObjectName.FunctionName.
 * GetFunctionParameters fits a stored argument list to that function's declared parameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.References.Common;
using BOSCommon.Object.Attributes;

namespace TelvaZo.References
{
	[Serializable]
    [Editor("Theme.TypeEditors.FunctionReferenceTypeEditor")]
    public class ThemeFunctionReference : ReferenceBase
    {
		public ThemeFunctionReference()
		{
			ObjectName = string.Empty;
		}

		public ThemeFunctionReference(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
        {
        }

        /// <summary>
        /// Returns [Empty], ObjectName.FunctionName, or that same text prefixed with [Error] and no
        /// space.
        /// </summary>
        public override string ToString()
        {
            if (Empty)
            {
                return "[Empty]";
            }
            else if (!Error)
            {
                return ObjectName + "." + FunctionName;
            }

            return "[Error]" + ObjectName + "." + FunctionName;
        }

        public override string ToInfoString()
        {
            if (ReferencedHost != null)
            {
                return Host.Path + ": " + ToString();
            }

            return "[Error]";
        }

		private string mFunctionName;
		[SettingInfo(OldSerName = "PropertyName")]
		public string FunctionName
		{
			get
			{
				return mFunctionName;
			}
			set
			{
				mFunctionName = value;
				OnPropertyChanged("FunctionName");
			}
		}

		/// <summary>
		/// Edits the given list in place and returns it. It returns null when the referenced node
		/// is missing and a new empty list when the function reports no parameter info. Arguments
		/// are matched to declared parameters by position: a wrong-typed argument goes through the
		/// TypeConverter, a string becomes a reference of the declared ReferenceBase type named by
		/// it, and anything else falls back to the default. For declared (int, string) and input
		/// ["5"], the result is [5, ""]; input [1, "a", true] loses the true.
		/// </summary>
		public List<object> GetFunctionParameters(List<object> parameters)
		{
			try
			{
				if (ReferencedHost == null)
				{
					return null;
				}

				var fnParams = ReferencedHost.GetFunctionParameters(FunctionName);
				if(fnParams == null)
				{
					return new List<object>();
				}

				// A list not set yet (the function was picked after the control was made) is padded
				// like an empty one.
				parameters ??= new List<object>();
				for(int i = 0; i < fnParams.Length; i++)
				{
					// Types are resolved by name. If one cannot be found, the list is returned as
					// processed so far, skipping the trimming and host initialization below.
					Type pType = Type.GetType(fnParams[i].Type);
					if(pType == null)
					{
						return parameters;
					}

					if(i >= parameters.Count || parameters[i] == null)
					{
						// Missing trailing arguments are padded, and null ones replaced. A string gets
						// "" because Activator.CreateInstance cannot build a string; other types get
						// their parameterless default, e.g. 0 for int.
						object value = pType == typeof(string) ? "" : Activator.CreateInstance(pType);
						if(i < parameters.Count) parameters[i] = value; else parameters.Add(value);
					}
					else
					{
						Type aType = parameters[i].GetType();
						if(aType != pType)
						{
							var converter = System.ComponentModel.TypeDescriptor.GetConverter(pType);
							if(converter.CanConvertFrom(aType))
							{
								try
								{
									parameters[i] = converter.ConvertFrom(parameters[i]);
								}
								catch(Exception)
								{
									// A converter that accepts the type but fails on the value
									// yields the default instead of an exception.
									parameters[i] = pType == typeof(string) ? "" : Activator.CreateInstance(pType);
								}
							}
							else if(parameters[i] is string && typeof(ReferenceBase).IsAssignableFrom(pType))
							{
								ReferenceBase referenceValue = (ReferenceBase)Activator.CreateInstance(pType);
								referenceValue.ObjectName = (string)parameters[i];
								parameters[i] = referenceValue;
							}
							else
							{
								object value = pType == typeof(string) ? "" : Activator.CreateInstance(pType);
								parameters[i] = value;
							}
						}
					}
				}

				if(parameters != null)
				{
					// Arguments beyond the declared count are dropped, then each HostObject
					// argument is initialized against this reference's host.
					if(parameters.Count > fnParams.Length)
					{
						parameters.RemoveRange(fnParams.Length, parameters.Count - fnParams.Length);
					}

					foreach(var param in parameters)
					{
						if(param is BOSCommon.Node.Object.HostObject hostObt)
						{
							hostObt.Init(Host, null);
						}
					}
                }
                else
                {
                    parameters = new List<object>();
                }
            }
            catch (Exception)
			{
				throw;
			}

			return parameters;
		}
    }
}
