namespace BOSCommon.Services.Result
{
    /// <summary>The server's answer to a ConfigNodeParams change.</summary>
    public class ConfigNodeResult
    {
        /// <summary>Path of the node after the change (an added or renamed node may get a unique name).</summary>
        public string Path { get; set; }

        /// <summary>Why the change was refused; null when it was made.</summary>
        public string Error { get; set; }

        /// <summary>The result of a function call (a serialized ConfigValue); null for other calls.</summary>
        public string Data { get; set; }
    }
}
