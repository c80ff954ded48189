using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.GC100.Driver.Commands;
using System.Runtime.Serialization;

namespace RenriLia.GC100.Common
{
	/// <summary>
	/// Base for nodes addressed by a module and relay on a parent GC100.
	/// </summary>
	public abstract class GCDeviceBase : NodeBase 
	{
		/// <summary>
		/// Module number of the module that the device is connected to
		/// </summary>
		private int mModule;
		/// <summary>
		/// Relay number of the relay that the device is connected to
		/// </summary>
		private int mRelay;


		/// <summary>
		/// Gets the Driver device for this object..
		/// </summary>
		public GC100 Driver
		{
			
			// Looked up on each access, so it fails unless the node sits under a GC100.
			get { return (GC100) Host.GetParentObject(typeof(GC100));  }
		}

        #region Initialization
        protected GCDeviceBase()
		{
			// New nodes start at module 4, relay 1; deserialised nodes keep their saved values
			// instead.
			Module = 4;
			Relay = 1;
		}

		protected GCDeviceBase(SerializationInfo info, StreamingContext ctxt) : base (info, ctxt)
		{
		}
		#endregion 


		[NodeSetting(DisplayName = "Module", Description = "Module number of the IR emitter.")]
		public int Module
		{
			get { return mModule; }
			set
			{
				mModule = value;
				OnPropertyChanged("Module");
			}
		}

		[NodeSetting(DisplayName = "Relay", Description = "Relay number of the IR emitter.")]
		public int Relay
		{
			get { return mRelay; }
			set
			{
				mRelay = value;
				OnPropertyChanged("Relay");
			}
		}
	}
}
