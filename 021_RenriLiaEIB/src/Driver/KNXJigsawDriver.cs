using System.Threading.Tasks;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Common;
using BOSCommon.Drivers.Common;
using System.Threading;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

#if (!WIN_ARM)
using Knx.Falcon;
using Knx.Falcon.Configuration;
#endif

namespace RenriLia.EIB.Driver
{
	public class KNXJigsawDriver : DriverBase, IKNXDriver
	{

        private KNX mKNX;
		private IKNXJigsaw mKNXJigsaw;

#if !WIN_ARM
        public KNXJigsawDriver(KNX knx) : base(knx)
        {
            mKNX = knx;
        }

        #region IDriver

        public override Task StartAsync()
        {
            var kjDevice = mKNX.Host.GeneralHost.GetNode("Jigsaw", true).NodeObject;
			if(kjDevice != null)
			{
                mKNXJigsaw = (IKNXJigsaw)kjDevice;
                mKNXJigsaw.RegisterKNXDriver(mKNX);
                ConnectionEstablished();
            }
            else
            {
                mKNX.WriteDebug(DebugLogSourceType.Error, "No KNXJigsaw node found.");
            }
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
			mKNXJigsaw?.RemoveKNXDriver();
            return Task.CompletedTask;
        }

        #endregion IDriver


        #region IKNXDriver

        public void Write(EIBDataPoint dataPoint, object value)
        {
			mKNXJigsaw.WriteDataToBus(dataPoint, value);
        }

        public void Read(EIBDataPoint eibDataPoint, string address)
        {
			mKNXJigsaw.ReadDataFromBus(eibDataPoint, address);
        }

        public void Poll(EIBDataPoint eibDataPoint, string address)
        {
			mKNXJigsaw.PollDataFromBus(eibDataPoint, address);
        }

        public void Response(EIBDataPoint dataPoint, object value)
        {
            mKNXJigsaw.WriteResponseToBus(dataPoint, value);
        }

        #endregion IKNXDriver

        protected override Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
			return Task.CompletedTask;
        }

        public void EnqueueCemi(CEMIMessage cemiMessage)
		{
			mKNXJigsaw.EnqueueCemi(cemiMessage);
        }
#endif

    }
}
