using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.ValueTypes;

namespace ObdaLio.Common.Properties
{
    /// <summary>An enum value (BOSEnum) reported as the text of its selected state; also lists its states.</summary>
    [Serializable]
    public class AlexaBOSEnumProperty : AlexaPropertyBase
    {
        public AlexaBOSEnumProperty()
        {
        }

        public AlexaBOSEnumProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return (Value as BOSEnum)?.ToString() ?? string.Empty;
        }

        /// <summary>Texts of the enum's states; empty when the value is not an enum.</summary>
        public List<string> GetEnumList()
        {
            return (Value as BOSEnum)?.StatusValues?.Select(x => x.Text).ToList() ?? new List<string>();
        }

        /// <summary>
        /// The enum's states whose text is one of the valid names (compared without case), as the
        /// inputs an Input controller advertises.
        /// </summary>
        public List<AlexaInput> GetEnumValues(List<string> validNames)
        {
            return GetEnumList()
                .Where(text => validNames.Any(valid => string.Equals(valid, text, StringComparison.OrdinalIgnoreCase)))
                .Select(text => new AlexaInput { Name = text.ToUpperInvariant() })
                .ToList();
        }
    }
}
