namespace RenriLia.Zwave.Common;

/// <summary>
/// Handles the report a sent packet waits for (its data from the command byte on); true completes
/// the request.
/// </summary>
public delegate bool StatusHandlerDelegate(byte[] data);
