using BOSCommon.Client;

namespace BOSCommon.Interfaces
{
    public partial interface IConfig
    {
        /// <summary>The client of the server this session is logged in to.</summary>
        WebClient WebClient { get; }
    }
}
