/*
 * Callback taking node IDs as bytes; IZwaveDriver.NodeList takes one.
 */
namespace RenriLia.Zwave.Driver.Commands;

public delegate void NodeListDelegate(List<byte> nodes);
