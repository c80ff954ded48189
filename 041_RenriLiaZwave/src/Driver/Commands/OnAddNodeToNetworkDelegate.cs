/*
 * Callback taking a node ID and a byte array named classes.
 */
namespace RenriLia.Zwave.Driver.Commands;

public delegate void OnAddNodeToNetworkDelegate(byte nodeId, byte[] classes);
