namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The configurator's session with a server, handed to the editors it opens (038 BOSConfig
    /// implements it; its members come with the configurator's part).
    /// </summary>
    public partial interface IConfig
    {
    }
}
