/*
 * Holds one cast entry for a program: a name and a role. SetAttribute maps the numeric ids of the
 * private AttributeId enum onto Name and Role and turns null into an empty string. Each setter
 * raises a change notification.
 */
using RenriLia.Matter.Models.Enums.Channel;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class ProgramCastStruct : StructBase
    {
        private enum AttributeId : uint
        {
            Name = 0,
            Role = 1
        }

        private string name = String.Empty;
        private string role = String.Empty;

        public ProgramCastStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ProgramCastStruct() { }
        public ProgramCastStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region BOSctrl Internal Logic

        /// <summary>
        /// Summary is the cast name alone; the role is not part of it.
        /// </summary>
        protected override string Summary => Name;

        #endregion BOSctrl Internal Logic

        #region Matter Variables

        /// <summary>
        /// Indicates the name of the cast.
        /// </summary>
        [NodeSetting(DisplayName = "Name", ReadOnly = true)]
        public string Name
        {
            get { return name; }
            // Summary comes from Name, so it is notified together with Name; Role's setter has no
            // such second call.
            set { name = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Indicates the role of the cast.
        /// </summary>
        [NodeSetting(DisplayName = "Role", ReadOnly = true)]
        public string Role
        {
            get { return role; }
            set { role = value; this.OnPropertyChanged(nameof(Role)); }
        }  
        
        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            // Any id other than 0 or 1 reaches the default branch and changes nothing.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Name:
                    Name = (string?)value ?? String.Empty;
                    break;
                case AttributeId.Role:
                    Role = (string?)value ?? String.Empty;
                    break;
                default:
                    break;
            }
        }    
    }
}
