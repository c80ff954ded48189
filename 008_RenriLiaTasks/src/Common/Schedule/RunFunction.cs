/*
 * Calls a named function on a referenced node with stored arguments. Each argument is kept as one
 * JSON string in ParametersJson. Setting Parameters serializes objects into that list. Reading
 * Parameters deserializes each string into the type of the matching parameter in the function's
 * MethodInfo, so Reference and its host must be resolved first. Execute hands the freshly
 * deserialized list to the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Helpers.Serialization.Converters;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using Task = RenriLia.Tasks.Common;


namespace RenriLia.Tasks.Common.Schedule
{
    [Serializable]
    public class RunFunction : ScheduleCommandBase
    {
        private FunctionReference reference;
        private List<string> parametersJson;

        public RunFunction()
            : base()
        {
            Reference = new FunctionReference();
            // This goes through the setter, so ParametersJson starts as an empty list, which the
            // getter then reports as null.
            Parameters = new List<object>();
        }

        public RunFunction(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        public override string ToString()
        {
            // For display name N and parameters 1 and "a", the result is N followed by " (", the
            // reference text, then "(1, a))". The last ", " is stripped. When Parameters is null,
            // the closing parentheses are not appended.
            string result = DisplayName + " (" + Reference + "(";

            if (Parameters != null)
            {
                foreach (var parameter in Parameters)
                {
                    result = result + parameter + ", ";
                }

                if (Parameters.Count > 0)
                {
                    result = result.Remove(result.Length - 2, 2);
                }

                result = result + "))";
            }

            return result;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]public string ConfigEditorType { get { return "Tasks.Config.TaskCommandEditors.ScheduleRunFunctionForm"; } }
        public override string ObjectType { get; }
        [SettingInfo(OldSerName="PropertyPath", FodyInclude = true)]
        public FunctionReference Reference {
          get
          {
            return this.reference;
          }
          set
          {
            this.reference = value;
            // Parameters are typed from the referenced function's signature, so a new reference
            // changes what they deserialize into.
            this.OnPropertyChanged(nameof (Parameters));
            this.OnPropertyChanged(nameof (Reference));
          }
        }
        [JsonConverter(typeof(TypePreservingConverter))]
        [SettingInfo(FodyInclude = true)]
        public List<string> ParametersJson {
          get
          {
            return this.parametersJson;
          }
          set
          {
            this.parametersJson = value;
            this.OnPropertyChanged(nameof (Parameters));
            this.OnPropertyChanged(nameof (ParametersJson));
          }
        }
        public List<object> Parameters {
            get
            {
                // With no JSON or no resolved host there are no types to deserialize into, so null
                // is returned rather than an empty list.
                if (ParametersJson == null || ParametersJson.Count == 0 || Reference.ReferencedHost == null)
                {
                    return null;
                }

                var function = Reference.ReferencedHost.NodeObject.GetFunctionData(Reference.FunctionName);
                var methodInfo = function.MethodInfo;

                var argTypes = methodInfo.GetParameters();

                // Zip pairs the strings with the parameters by position and stops at the shorter
                // sequence. For example, three JSON strings for a two-parameter method yield two
                // arguments, and parameters without a string yield none.
                var list = ParametersJson.Zip(argTypes, (json, info) => new {Json = json, Type = info.ParameterType});

                var ret = new List<object>();
                foreach (var entry in list)
                {
                    var o = BosSerializer.Deserialize(entry.Json, entry.Type);
                    ret.Add(o);
                }

                return ret;
            }
            set
            {
              // A null list leaves the stored JSON unchanged, but the change notification is still
              // raised.
              if (value != null)
              {
                var list = new List<string>();
                foreach (var parameter in value)
                {
                  var json = BosSerializer.Serialize(parameter);
                  list.Add(json);
                }
                ParametersJson = list;
              }
              OnPropertyChanged("Parameters");
            }
        }

        public override void Execute()
        {
            // Parameters is rebuilt on each read, so the arguments are deserialized afresh on
            // every run.
            Reference.ExecuteFunction(Parameters);
        }
    }
}
