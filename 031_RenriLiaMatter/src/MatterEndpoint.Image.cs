using BOSCommon.References;

namespace RenriLia.Matter
{
    public partial class MatterEndpoint
    {
        /// <summary>
        /// An endpoint without an image takes the one named after its first device type (e.g.
        /// "OnOffLight.svg" in the media library's images); an image already chosen stays.
        /// </summary>
        private void SetImageBasedOnDeviceType()
        {
            if ((Image == null || Image.Empty) && EndpointDeviceType.Count > 0)
            {
                Image = new ImageReference($"{EndpointDeviceType[0]}.svg");
            }
        }
    }
}
