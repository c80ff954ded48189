/*
 * Wraps one text command as an acknowledged queue item: the command plus a trailing carriage
 * return, encoded with Encoding.Default, becomes the bytes to send. Any received response
 * acknowledges it.
 */
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;

namespace RenriLia.Paradox.Driver.Common;

public class PRT3QueueItem : QueueItemAck
{
    private const char CarriageReturn = '\r';
    private readonly string mSendData;

    public override double AckTimeout => 10000;
    
    public PRT3QueueItem(string name, string data)
    {
        Name = name;
        mSendData = data;
        // For data "RA001", the bytes sent are the characters R, A, 0, 0, 1 followed by '\r'.
        Data = System.Text.Encoding.Default.GetBytes(data + CarriageReturn);
    }
    
    public async Task CheckResponseAsync(string response)
    {
        // The response text is not examined, so any line passed in acknowledges this item.
        await OnAckAsync();
    }
}
