/*
 * Pairs an attribute id with an untyped value; the primary constructor fills both properties, and
 * both stay settable afterwards.
 */
namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class AttributeValueObject(uint attributeId, object value)
    {
        #region PUBLIC PROPERTIES

        public uint AttributeId { get; set; } = attributeId;

        public object Value { get; set; } = value;

        #endregion
    }

    #endregion
}
