/*
 * Version request that ZwaveSerial uses as a ping: any reply marks the connection as established
 * and resumes, without reading the reply's content.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class Version : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.GetVersion; } }

        public Version()
        {
            Data = CreateRequestBytes(Command);
        }

        public override async Task CheckResponseAsync(byte[] data)
        {

            Driver.ConnectionEstablished();
            
            await ResumeAsync();
        }
    }
}
