/*
 * Callback through which IZwaveDriver.IsFailedNode delivers its single yes-or-no answer.
 */
namespace RenriLia.Zwave.Driver.Commands;

public delegate void IsFailedNodeResponseDelegate(bool value);
