using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Settings;
using RenriLia.Denon.Common;
using RenriLia.Denon.Driver;

namespace RenriLia.Denon
{
    /// <summary>
    /// Root of the Denon (HEOS) part under Devices: holds the Speakers and Groups nodes and finds
    /// speakers on the network by SSDP.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Denon", Icon = "Denon.svg", Info = "Denon HEOS speakers and groups.", Parents = "DorroFen.Devices, DorroFen", UnsortedNode = true)]
    public class DenonMaster : NodeBase
    {
        /// <summary>Created in OnInit, so null before initialisation.</summary>
        private DenonDiscoveryDriver mDenonDiscoveryDriver;

        public DenonMaster() { }

        public DenonMaster(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public IEnumerable<Denon> Speakers => Host.GetDescendantsNodeObjectsOfType<Denon>();

        public IEnumerable<DenonGroup> Groups => Host.GetDescendantsNodeObjectsOfType<DenonGroup>();

        private CallFunction mConfigureDevices = new CallFunction("Get Devices->", "GetDevices", "", null);

        /// <summary>A button in settings that calls GetDevices.</summary>
        [NodeSetting(DisplayName = "Get Devices")]
        public CallFunction ConfigureDevices
        {
            get { return mConfigureDevices; }
            set { mConfigureDevices = value; OnPropertyChanged("ConfigureDevices"); }
        }

        /// <summary>Sends an SSDP search; answers come back through OnDiscoveryReceived.</summary>
        [NodeFunction(Hidden = true)]
        public void GetDevices()
        {
            mDenonDiscoveryDriver.Connect();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The default subtree is built only on a fresh master, so a loaded tree is not duplicated.
            if (Host.GetChildrenCount() == 0)
            {
                Host.AddSubnode("Speakers", new DenonSpeakers());
                Host.AddSubnode("Groups", new DenonGroups());
            }

            mDenonDiscoveryDriver = new DenonDiscoveryDriver(this);
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            mDenonDiscoveryDriver.Disconnect();
        }

        /// <summary>
        /// Adds a speaker found by discovery under Speakers, unless one with that address is there;
        /// it connects on HEOS's port and takes its name from the player list.
        /// </summary>
        public void OnDiscoveryReceived(DenonDiscoveryData discoveryData)
        {
            if (Speakers.Any(x => x.IPAddress == discoveryData.Address))
                return;
            Host.GetNode("Speakers", true).AddSubnode("Player", new Denon { IPAddress = discoveryData.Address });
        }
    }
}
