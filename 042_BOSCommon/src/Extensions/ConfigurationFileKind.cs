namespace BOSCommon.Extensions
{
    /// <summary>What a configuration or backup file holds, by its extension (ConfigurationFileExtensions).</summary>
    public enum ConfigurationFileKind
    {
        Unknown,
        /// <summary>A configuration of the old binary format (.bin).</summary>
        Legacy,
        /// <summary>A configuration tree as the server stores it (.json).</summary>
        Json,
        /// <summary>A backup archive (.zip): the data folder's Building and metadata.json.</summary>
        Zip,
    }
}
