/*
 * Acts as the root node of the integration: on first init it adds the Speakers and Groups child
 * nodes, and it builds a TCP listener and a discovery driver that both receive this node. The
 * listener starts and stops with the node, GetDevices asks the discovery driver to connect, and
 * OnDiscoveryReceived adds a new enabled speaker node for each address not yet known. The
 * remaining functions send one command to every Sonos node found under this node.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Settings;
using BOSCommon.References;
using RenriLia.Sonos.Common;
using RenriLia.Sonos.Driver;
using System.Linq;

namespace RenriLia.Sonos
{
    [Serializable]
	[NodeInfoAttribute(DisplayName = "Sonos", Icon = "Sonos.svg", Parents = "DorroFen.Devices, DorroFen", UnsortedNode = true)]
	public class SonosMaster : NodeBase
	{
		#region Private fields
		/// <summary>
		/// Created in OnInit, so TcpListenerPort, GetDevices and start and stop all need OnInit to
		/// have run.
		/// </summary>
		private SonosTCPListener mTcpListener;
        private SonosDiscoveryDriver mSonosDiscoveryDriver;
		#endregion

		#region Public properties
		public IEnumerable<Sonos> Speakers
		{
			get
			{
				// Searches the whole subtree, so speakers are found wherever they sit under this
				// node.
				return Host.GetDescendantsNodeObjectsOfType<Sonos>();
			}
		}
		public IEnumerable<SonosGroup> Groups
		{
			get
			{
				return Host.GetDescendantsNodeObjectsOfType<SonosGroup>();
			}
		}

		public int TcpListenerPort
		{
			get
			{
				return mTcpListener.Port;
			}
		}
		#endregion



		#region Constructors

		public SonosMaster() { }
		public SonosMaster(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt): 
            base(info, ctxt) { }
        #endregion
		#region Node settings

		/// <summary>
		/// Setting button whose target names the hidden GetDevices function below.
		/// </summary>
		private CallFunction mConfigureDevices = new CallFunction("Get Devices->", "GetDevices", "", null);
        [NodeSetting(DisplayName = "Get Devices")]
		public CallFunction ConfigureDevices
		{
			get { return mConfigureDevices; }
			set { mConfigureDevices = value; OnPropertyChanged("ConfigureDevices"); }
		}

		#endregion

		#region Node functions

		[NodeFunction(Hidden = true)]
		public void GetDevices()
        {
			mSonosDiscoveryDriver.Connect();
		}

		[NodeFunction(DisplayName = "Stop All", Description = "Execute stop command on all Sonos speakers.")]
		public void StopAll()
		{
			foreach (var speaker in Speakers)
			{
				speaker.SonosStop();
			}
		}

		[NodeFunction(DisplayName = "Pause All", Description = "Execute pause command on all Sonos speakers.")]
		public void PauseAll()
		{
			foreach (var speaker in Speakers)
			{
				speaker.Pause();
			}
		}

		[NodeFunction(DisplayName = "Play All", Description = "Execute play command on all Sonos speakers.")]
		public void PlayAll()
		{
			// Each speaker plays on its own; no grouping is applied, unlike SonosGroup.Play.
			foreach (var speaker in Speakers)
			{
				speaker.Play();
			}
		}

		[NodeFunction(DisplayName = "Unmute All", Description = "Execute unmute command on all Sonos speakers.")]
		public void UnmuteAll()
		{
			foreach (var speaker in Speakers)
			{
				speaker.Mute = false;
			}
		}

		[NodeFunction(DisplayName = "Mute All", Description = "Execute mute command on all Sonos speakers.")]
		public void MuteAll()
		{
			foreach (var speaker in Speakers)
			{
				speaker.Mute = true;
			}
		}

		[NodeFunction(DisplayName = "Volume", Description = "Set volume on all Sonos speakers.")]
		public void SetVolume(int volume)
		{
			foreach (var speaker in Speakers)
			{
				// The same absolute level goes to every speaker.
				speaker.Volume = volume;
			}
		}
		#endregion

		#region Node events

		protected override void OnInit()
		{
			base.OnInit();

			// Only a node with no children gets the two system subnodes, so a restored node keeps
			// its existing tree and no second pair is added.
			if (Host.GetChildrenCount() == 0)
			{
				Host.AddSubnode("Speakers", new SonosSpeakers());
				Host.AddSubnode("Groups", new SonosGroups());
			}

			mTcpListener = new SonosTCPListener(this);
            mSonosDiscoveryDriver = new SonosDiscoveryDriver(this);
		} 

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();

			// The listener runs only between start and stop of this node.
			mTcpListener.StartServer();
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();

			mTcpListener.StopServer();
		}
		#endregion

		#region Public methods
		public void OnDiscoveryReceived(SonosDiscoveryData discoveryData)
		{
			// Speakers are matched by IP address only: a known address adds nothing, and that
			// speaker's stored port is not updated.
			var exSpeaker = Speakers.FirstOrDefault(x => x.IPAddress == discoveryData.Address);
			if (exSpeaker == null)
			{
				Sonos sonos = new Sonos
                {
                    IPAddress = discoveryData.Address,
                    Port = discoveryData.Port,
                    Enabled = true
                };
				// New speakers go under the Speakers node, where SonosGroup.AllSpeakers looks for
				// them.
				Host.GetNode("Speakers", true).AddSubnode("Speaker", sonos);
			}
		}
		#endregion
	}
}
