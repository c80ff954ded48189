/*
 * Wraps a referenced value that holds a BOSEnum, so it can be read and its mode set from text.
 * GetValue returns the stored BOSEnum. SetReferenceValue looks through its statuses for one whose
 * text contains the given string.
 */
using BOSCommon.ValueTypes;
using SollaRex.Common.Enums;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace SollaRex.Common.References
{
    [Serializable]
    public class GoogleValueBOSEnum : GoogleValueReferenceBase
    {
        public GoogleValueBOSEnum() : base()
        {

        }

        public GoogleValueBOSEnum(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }

        public override object GetValue()
        {
            // Returns a new enum instance when the stored value is not a BOSEnum.
            if (this.Value is BOSEnum)
                return this.Value;
            else
                return new BOSEnum();
        }

        public override ExecuteStateEnum SetReferenceValue(object value)
        {
            // The argument must be a string, or the cast throws InvalidCastException.
            string newState = ((string) value).ToLower();
            var bosenum = (BOSEnum)this.Value;
            // Matching ignores case, works by substring, and stops at the first status that
            // matches. For example, input "on" matches a status text "Turn On". If nothing
            // matches, the value stays unchanged and SUCCESS is still returned.
            foreach (var v in bosenum.StatusValues)
            {
               if(v.Text.ToLower().Contains(newState))
                {
                    bosenum.Mode = v.Value;
                    this.SetValue(bosenum);
                    break;
                }
            }
            return ExecuteStateEnum.SUCCESS;
        }
    }
}
