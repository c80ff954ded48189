using System.Collections.Generic;
using BOSCommon.Services.Params;

namespace BOSCommon.Services.Result
{
    /// <summary>The server's answer to the configurator's look at a node (GET /api/config/node/values): its values and its hidden settings changed since the last look.</summary>
    public class ConfigValuesResult
    {
        /// <summary>The server's last change (NodeHost.LastChange) when it answered: the next look asks for the changes after it.</summary>
        public long LastChange { get; set; }

        /// <summary>The node's values ([NodeValue]) and the hidden settings changed since the look's change, by name.</summary>
        public Dictionary<string, ConfigValue> Values { get; set; } = new Dictionary<string, ConfigValue>();

        /// <summary>The node's NodeHost.SubtreeStamp: the configurator takes the nodes below again when its copy's differs.</summary>
        public int SubtreeStamp { get; set; }

        /// <summary>The names of the node's properties changed since the look's change, also those set again to the same value.</summary>
        public List<string> Changed { get; set; } = new List<string>();
    }
}
