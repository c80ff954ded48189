/*
 * TCP client that talks to the IRTrans adapter in ASCII. StartAsync installs a line parser that
 * splits on byte 10 and a one-second filter timer, then writes ASCI before reporting the
 * connection. Each reply line is checked for RESULT, RCV_COM or VERSION text, which either
 * acknowledges the last packet returned by the base client or passes a received IR command to the
 * IRTrans node. StartAsync must run before any RCV_COM line arrives, because the filter timer is
 * created there.
 */
using BOSCommon.Drivers;
using BOSCommon.Node.Common;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Parsers;
using System.Timers;
using Timer = System.Timers.Timer;
using RenriLia.IRTrans.Driver.Common;
using BOSCommon.Drivers.Common;
using RenriLia.IRTrans.Driver.Commands;

namespace RenriLia.IRTrans.Driver;

public class IRTransDriver : BOSTcpClient
{
    /// <summary>
    /// Last received command text; a repeat of it is ignored until the filter timer clears it.
    /// </summary>
    private string mLastRecCOM = "";
    private readonly IRTrans mDevice;
    private Timer mFilterReceiveTimer;

    public override DebugType DebugEncoding => DebugType.Ascii;

    public IRTransDriver(IRTrans device) 
        : base(device, device.IP, 21000)
    {
        mDevice = device;
    }

    public override async Task StartAsync()
    {
        Parser = new LineParser(new byte[] { 10 });
        // AutoReset is false, so each Start clears the filter only once, 1000 ms later.
        mFilterReceiveTimer = new Timer(1000);
        mFilterReceiveTimer.AutoReset = false;
        mFilterReceiveTimer.Elapsed += mFilterReceiveTimer_Elapsed;

        const string str = "ASCI";
        var enc = new ASCIIEncoding();
        await WriteAsync("Init", enc.GetBytes(str));
        ConnectionEstablished();
    }

    public override Task StopAsync()
    {
        if (mFilterReceiveTimer != null)
        {
            mFilterReceiveTimer.Elapsed -= mFilterReceiveTimer_Elapsed;
            mFilterReceiveTimer.Stop();
            mFilterReceiveTimer.Dispose();
            mFilterReceiveTimer = null;
        }

        return Task.CompletedTask;
    }

    public void SendCommand(IRTransQueueItem messageToEmitter)
    {
        Enqueue(messageToEmitter);
    }
        
    public void OnCommandAckgnowledgedTimerPing(object sender, ElapsedEventArgs eArgs)
    {
        Reconnect("NoAck", 3000);
    }

    public override async Task OnReceiveAsync(byte[] response)
    {
        string responseString = Encoding.ASCII.GetString(response);
        // RESULT OK is checked before plain RESULT so that a success is not logged as an error.
        if (responseString.Contains("RESULT OK"))
        {
            await AckLastPacketAsync();
        }
        else if (responseString.Contains("RESULT"))
        {
            var result = responseString;
            // Skips RESULT and one following character, so "RESULT ERR" logs "ERR"; when nothing
            // follows, the whole line is logged.
            if (responseString.Length > responseString.IndexOf("RESULT", StringComparison.Ordinal) + 7)
            {
                result = responseString.Substring(responseString.IndexOf("RESULT", StringComparison.Ordinal) + 7
                );
            }

            mDevice.DebugException(result);
            // Error results still acknowledge the packet so that the queue moves on.
            await AckLastPacketAsync();
        }
        else if (responseString.Contains("RCV_COM"))
        {
            // Skips RCV_COM and one separator, so "RCV_COM tv,power" gives "tv,power".
            string rcvCom = responseString.Substring(
                responseString.IndexOf("RCV_COM", StringComparison.Ordinal) + 8
                );
            // An identical reception line is dropped until the timer clears mLastRecCOM.
            if (mLastRecCOM != rcvCom)
            {
                mLastRecCOM = rcvCom;
                mFilterReceiveTimer.Start();

                // The part before the first comma is the remote name, and the part after it is the
                // command.
                string[] s = rcvCom.Split(',');
                mDevice.CommandReceived(s[0],s[1]);
            }
        }
        else if (responseString.Contains("VERSION"))
        {
            await AckLastPacketAsync();
        }
    }

    private async Task AckLastPacketAsync()
    {
        // Only IRTransQueueItem packets get OnAckAsync, which for Asnd calls back into the node
        // that sent it.
        if (await GetLastPacketAsync() is IRTransQueueItem lastPacket)
        {
            await lastPacket.OnAckAsync();
        }
    }

    private void mFilterReceiveTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // Clearing lets the same command be reported again.
        mLastRecCOM = "";
    }
}
