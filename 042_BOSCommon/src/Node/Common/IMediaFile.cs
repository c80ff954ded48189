namespace BOSCommon.Node.Common
{
    /// <summary>
    /// A node of the media library backed by a file or folder under the building's Media folder.
    /// </summary>
    public interface IMediaFile
    {
        /// <summary>Full path of the file or folder on disk.</summary>
        string Path { get; set; }
    }
}
