/*
 * Holds a program's category and sub category as two strings. SetAttribute takes a numeric id from
 * the private AttributeId enum and writes the matching property, storing null as an empty string.
 * The setters raise change notifications, and Category also supplies the overridden Summary.
 */
using RenriLia.Matter.Models.Enums.Channel;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class ProgramCategoryStruct : StructBase
    {
        private enum AttributeId : uint
        {
            Category = 0,
            SubCategory = 1
        }

        private string category = String.Empty;
        private string subCategory = String.Empty;

        public ProgramCategoryStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ProgramCategoryStruct() { }
        public ProgramCategoryStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region BOSctrl Internal Logic

        /// <summary>
        /// Only Category appears in Summary; for example, category "News" with sub category "Local"
        /// summarises as "News".
        /// </summary>
        protected override string Summary => Category;

        #endregion BOSctrl Internal Logic

        #region Matter Variables

        /// <summary>
        /// Indicates the category.
        /// </summary>
        [NodeSetting(DisplayName = "Category", ReadOnly = true)]
        public string Category
        {
            get { return category; }
            // Summary is notified before Category because its text comes straight from this field.
            set { category = value; this.OnPropertyChanged(nameof(Summary)); this.OnPropertyChanged(nameof(Category)); }
        }

        /// <summary>
        /// Indicates the sub category.
        /// </summary>
        [NodeSetting(DisplayName = "Sub Category", ReadOnly = true)]
        public string SubCategory
        {
            get { return subCategory; }
            set { subCategory = value; this.OnPropertyChanged(nameof(SubCategory)); }
        }
        
        #endregion Matter Variables

        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Category:
                    // The raw value is cast to string, so any non-null object that is not a string
                    // throws InvalidCastException, while null falls back to String.Empty.
                    Category = (string?)value ?? String.Empty;
                    break;
                case AttributeId.SubCategory:
                    SubCategory = (string?)value ?? String.Empty;
                    break;
                default:
                    break;
            }
        }
    }
}
