/*
 * Builds the ASCII text "Asnd remote,command" ending in a carriage return and stores it in Data at
 * construction. Later changes to ConnectorAddress therefore do not alter the queued bytes.
 */
using System;
using System.Text;
using RenriLia.IRTrans.Driver.Common;
using RenriLia.IRTrans.Common;

namespace RenriLia.IRTrans.Driver.Commands;

/// <summary>
/// Sends one IR code; the acknowledgement hands StateAfterComplete back to CallingObject.
/// </summary>
[Serializable]
public class Asnd : IRTransQueueItem
{
    public object StateAfterComplete { get; set; }
    public IIRCommand CallingObject { get; set; }
    public ConnectorAddress ConnectorAddress { get; set; }

    public override string ToString()
    {
        return "Asnd " + ConnectorAddress.Remote + "," + ConnectorAddress.Command;
    }

    public Asnd(ConnectorAddress ca, IIRCommand callingObject, object stateAfterComplete)
    {
        ConnectorAddress = ca;
        CallingObject = callingObject;
        StateAfterComplete = stateAfterComplete;
        Data = GetBytes();
    }

    public override System.Threading.Tasks.Task OnAckAsync()
    {
        // A null CallingObject skips the callback, but the base acknowledgement still runs.
        CallingObject?.AckReceived(StateAfterComplete);
        return base.OnAckAsync();
    }

    public byte[] GetBytes()
    {
        // For example, Remote "tv" and Command "power" give "Asnd tv,power" followed by a carriage
        // return.
        var str = "Asnd " + ConnectorAddress.Remote + "," + ConnectorAddress.Command + "\r";
        var asciiEncoding = new ASCIIEncoding();
        return asciiEncoding.GetBytes(str);
    }
}
