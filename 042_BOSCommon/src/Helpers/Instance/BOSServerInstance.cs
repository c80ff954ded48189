using BOSCommon.Interfaces;

namespace BOSCommon.Helpers.Instance
{
    /// <summary>
    /// Gives code without a node host the running server. The server sets it when it starts.
    /// </summary>
    public static class BOSServerInstance
    {
        public static IBOSServer Server { get; set; }
    }
}
