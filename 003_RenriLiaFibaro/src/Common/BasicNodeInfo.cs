/*
 * Serializable holder for a node's path, id, name, device type and status; every property is
 * settable, and the parameterless constructor leaves the strings null and the id zero.
 */
using System;

namespace RenriLia.Fibaro.Common;

[Serializable]
public class BasicNodeInfo(string path, int id, string name, string deviceType, string status)
{
    public BasicNodeInfo() : this(null, 0, null, null, null)
    {
    }

    public string Path { get; set; } = path;

    public int Id { get; set; } = id;

    public string Name { get; set; } = name;

    public string DeviceType { get; set; } = deviceType;

    public string Status { get; set; } = status;
}
