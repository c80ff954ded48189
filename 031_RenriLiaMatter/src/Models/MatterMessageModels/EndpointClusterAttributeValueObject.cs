/*
 * Places an attribute id and value under an endpoint and a numeric cluster id; the primary
 * constructor fills all three properties, which remain settable.
 */
namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class EndpointClusterAttributeValueObject(ushort endpoint, uint cluster, AttributeValueObject attributeValueObject)
    {
        #region PUBLIC PROPERTIES

        public ushort EndpointId { get; set; } = endpoint;

        public uint ClusterId { get; set; } = cluster;

        public AttributeValueObject AttributeValueObject { get; set; } = attributeValueObject;

        #endregion
    }

    #endregion
}
