/*
 * Immutable description of one JSON-RPC method, built from a JSON object by FromJson and read
 * through getters.
 */
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.JsonRpc;

public class XbmcJsonRpcMethod
{
    private string name;
    private string description;
    private string permission;
    private bool executable;

    public string Name { get { return name; } }
    public string Description { get { return description; } }
    public string Permission { get { return permission; } }
    public bool Executable { get { return executable; } }

    private XbmcJsonRpcMethod(string name, string description, string permission, bool executable)
    {
        this.name = name;
        this.description = description;
        this.permission = permission;
        this.executable = executable;
    }

    internal static XbmcJsonRpcMethod FromJson(JObject obj)
    {
        if (obj == null)
            return null;
        // The "command" key fills Name, and missing string keys become null, but a missing or
        // non-boolean "executable" makes the bool cast throw.
        return new XbmcJsonRpcMethod((string)obj["command"], (string)obj["description"], (string)obj["permission"], (bool)obj["executable"]);
    }
}
