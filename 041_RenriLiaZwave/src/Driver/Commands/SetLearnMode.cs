/*
 * Turns controller learn mode on or off. When the controller reports that learn mode has started,
 * it arms a 5000 ms one-shot timer that queues a stop request.
 */
using System.Threading.Tasks;
using System.Timers;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class SetLearnMode : ZwaveQueueItem
    {

        public override byte Command { get { return (byte)MessageSerialType.SetLearnMode; } }

        private Timer mTimer;
        public int Timeout { get { return 5000; } }

        public SetLearnMode(bool start)
        {
            Data = start ? StartData() : StopData();
        }

        public byte[] StartData()
        {
            return CreateRequestBytes(Command, new byte[]{ 0x01}, 1);
        }
        public byte[] StopData()
        {
            return CreateRequestBytes(Command, new byte[]{ 0x00}, 1);
        }

        public override async Task CheckResponseAsync(byte[] data)
        {
            // Status 1 resumes and then starts the timer. Statuses 6 and 7 only resume, and any
            // other value leaves the item waiting.
            switch (data[5])
            {
                case 1: // Learn mode start
                    await ResumeAsync();
                    StartTimeout();
                    break;
                case 6: // Ok
                    await ResumeAsync();
                    break;
                case 7: // Failed
                    await ResumeAsync();
                    break;
            }
        }
        private void StartTimeout()
        {
            mTimer = new Timer(Timeout) { AutoReset = false };
            mTimer.Elapsed += TimerElapsed;
            mTimer.Start();
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Stop goes through the driver, which enqueues a fresh SetLearnMode(false) instead of
            // changing this item. The timer is then unhooked and disposed. Elapsed runs on a
            // thread pool thread.
            Stop();
            if (mTimer != null)
            {
                mTimer.Elapsed -= TimerElapsed;
                mTimer.Stop();
                mTimer.Dispose();
                mTimer = null;
            }
        }

        public override void Stop()
        {
            ZwaveDriver.SetLearnMode(false);
        }
    }
}
