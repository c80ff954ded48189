using System.IO;

namespace BOSCommon.Interfaces
{
    /// <summary>What DorroFen's media and licence panels ask of the configurator session.</summary>
    public partial interface IConfig
    {
        /// <summary>The file of the media node at path (image, sound), as the server has it.</summary>
        Stream GetMediaFile(string path);

        /// <summary>Shows whether the server's licence is not valid (the licence panel read it from the server).</summary>
        void UpdateLicenseStatus(bool notValid);
    }
}
