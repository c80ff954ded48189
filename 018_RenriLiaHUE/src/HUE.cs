/*
 * Acts as the node for one HUE bridge. It owns the HUEDriver and discovery created in OnInit,
 * holds the connection settings, and keeps Lamps and Groups folder subnodes. Light and group nodes
 * send their JSON state through SetLampState and SetGroupState, which forward it to the driver. In
 * demo mode, they instead feed the same JSON straight back as if it were reported status. Reported
 * status is dispatched by number to every matching descendant OnOffLight or Group. A discovery
 * result or a new username updates settings and restarts the host node.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Settings;

using RenriLia.HUE.Common;
using RenriLia.HUE.Driver;
using RenriLia.HUE.Lights;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.HUE
{
    [Serializable]
    [NodeInfoAttribute(DisplayName = "HUE", Icon = "Hue.svg", Info = "Philips HUE driver.", Parents = "DorroFen.Devices, DorroFen")]
    public class HUE : NodeBaseDeviceDemo
    {
        /// <summary>
        /// Created in OnInit. The node functions and state setters below dereference it, so they
        /// need OnInit to have run.
        /// </summary>
        HUEDriver mDriver;

        public override IDriver Driver => mDriver;

        /// <summary>
        /// The second argument matches the hidden CreateUser node function below. The third is the
        /// prompt shown to the user.
        /// </summary>
        private CallFunction _login = new CallFunction("Login->", "CreateUser", "Press the button on the HUE hub before continuing.");
        private CallFunction _lamps = new CallFunction("Add Lamps->", "RunDiscovery");

        private string _address;
        private string _scheme;
        private string _username;
        private NetworkSettings _networkSettings;

        public HUE() : base() { }
        public HUE(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region Node properties
        protected override void OnCreate()
        {
            base.OnCreate();

            // A newly created node starts with a default NetworkSettings instance.
            NetworkSettings = new NetworkSettings();
        }

        [NodeSetting(DisplayName = "Address", Validator = "Common.IPAddressValidator", Description = "IP Address of Hue bridge", ReadOnly = false)]
        public string RemoteIP
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("RemoteIP");
            }
        }

        [NodeSetting(Hidden = true)]
        public string Scheme
        {
            get { return _scheme; }
            set { _scheme = value; OnPropertyChanged(nameof(Scheme)); }
        }


        [NodeSetting(DisplayName = "Login")]
        public CallFunction Login
        {
            get { return _login; }
            set
            {
                _login = value;
                OnPropertyChanged("Login");
            }
        }

        [NodeSetting(DisplayName = "Username", Description = "Username for loging into Hue bridge", Hidden = false)]
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        [NodeSetting(DisplayName = "Network", Category = "Settings")]
        public NetworkSettings NetworkSettings
        {
            get { return _networkSettings; }
            set { _networkSettings = value; OnPropertyChanged("NetworkSettings"); }
        }

        [NodeSetting(DisplayName = "Lamps", Category = "Settings")]
        public CallFunction AddLamps
        {
            get { return _lamps; }
            set { _lamps = value; OnPropertyChanged("AddLamps"); }
        }
        #endregion

        [NodeFunction(Hidden = true)]
        public void CreateUser()
        {
            // Blocks until the driver's async call finishes, so any exception it raises surfaces
            // from this call.
            mDriver.CreateUserAsync().GetAwaiter().GetResult();
        }

        [NodeFunction(Hidden = true)]
        public void GetConfig()
        {
            mDriver.GetConfigAsync().GetAwaiter().GetResult();
        }

        [NodeFunction(Hidden = true)]
        public void SetConfig(NetworkSettings settings)
        {
            mDriver.SetConfig(settings);
        }

        [NodeFunction(Hidden = true)]
        public void RunDiscovery()
        {
            mDriver.RunDiscovery();
        }

        protected override void OnInit()
        {
            base.OnInit();
            mDriver = new HUEDriver(this);
            InitDiscovery(new HueMdnsDiscovery());

            // If a node named Lamps exists but is not a Lamps folder, it is renamed Lamps1 and a
            // fresh folder is added, so the name always refers to the right type. Groups is
            // handled the same way below, and Group.OnConvert relies on that path.
            var lampsNode = Host.GetNode("Lamps");
            if (lampsNode == null)
                Host.AddSubnode("Lamps", new Lamps());
            else if (!(lampsNode.NodeObject is Lamps))
            {
                lampsNode.Rename("Lamps1");
                Host.AddSubnode("Lamps", new Lamps());
            }

            var groupsNode = Host.GetNode("Groups");
            if (groupsNode == null)
                Host.AddSubnode("Groups", new Groups());
            else if (!(groupsNode.NodeObject is Groups))
            {
                groupsNode.Rename("Groups1");
                Host.AddSubnode("Groups", new Groups());
            }


        }

        public override void DiscoveryComplete(DiscoveryData data)
        {
            // Stores the found address and takes the scheme only from HUE-specific data with a
            // non-empty scheme. It then enables the node and restarts the host.
            RemoteIP = data.Address;

            if (data is HueBridgeDiscoveryData hueData && !string.IsNullOrEmpty(hueData.Scheme))
            {
                Scheme = hueData.Scheme;
            }

            Enabled = true;

            Host.BeginRestart();
        }

        public void SetLampState(OnOffLight lamp, string json)
        {
            // Demo mode skips the driver and echoes the command as status, so the lamp's values
            // change as if the bridge had reported them.
            if (DemoMode)
            {
                SetLampStateComplete(lamp, json);
                return;
            }


            // Outside demo mode, an unconnected bridge throws NotConnectedException with the host
            // path before the driver is called.
            if (!Connected)
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }

            mDriver.ChangeLightState(lamp, json);
        }
        public void SetLampStateComplete(OnOffLight lamp, string json)
        {
            var state = JObject.Parse(json);

            var lampId = lamp.HueLightNumber;

            var on = state["on"];
            var hue = state["hue"];
            var bri = state["bri"];
            var sat = state["sat"];
            // The echoed status always marks the lamp reachable, so OnStatusReceived goes on to
            // apply the other values.
            var r = new JValue(true);
            var ct = state["ct"];

            OnStatusReceived(lampId, on, hue, sat, bri, ct, r);
        }

        public void SetGroupState(Group group, string json)
        {
            if (DemoMode)
            {
                SetGroupStateComplete(group, json);
                return;
            }


            if (!Connected)
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }

            mDriver.ChangeGroupState(group, json);
        }
        public void SetGroupStateComplete(Group group, string json)
        {
            // Keys missing from the JSON come back as null tokens, which Group.UpdateStatus skips.
            // For example, {"bri":127} changes only brightness, and colour stays untouched because
            // hue and sat are absent.
            var state = JObject.Parse(json);

                var groupId = group.HueGroupNumber;

            var on = state["on"];
            var hue = state["hue"];
            var bri = state["bri"];
            var sat = state["sat"];
            var ct = state["ct"];

                OnGroupStatusReceived(groupId, on, hue, sat, bri, ct);
            }


        /// <summary>
        /// Queried fresh on every use, across all descendant nodes rather than only the Lamps
        /// folder.
        /// </summary>
        private IEnumerable<OnOffLight> Lamps => Host.GetDescendantsNodeObjectsOfType<OnOffLight>();

        public void OnStatusReceived(int lightId, JToken on, JToken hue, JToken sat, JToken bri, JToken ct, JToken reachable)
        {
            // Every lamp with a matching number is updated, so duplicates all receive the status.
            // An unreachable lamp only gets its reachability set.
            foreach (var lamp in Lamps.Where(x => x.HueLightNumber == lightId))
            {
                if (reachable != null)
                {
                    var r = reachable.ToObject<bool>();
                    lamp.UpdateReachable(r);
                    if (!r)
                        continue; // no points in checking other changes if lamp is not reachable
                }

                lamp.UpdateStatus(on, hue, sat, bri, ct, reachable);
            }
        }

        private IEnumerable<Group> Groups => Host.GetDescendantsNodeObjectsOfType<Group>();

        internal void OnGroupStatusReceived(int groupId, JToken on, JToken hue, JToken sat, JToken bri, JToken ct)
        {
            // Dispatches to groups by HueGroupNumber in the same way as lamps, with no
            // reachability step.
            foreach (var @group in Groups.Where(x => x.HueGroupNumber == groupId))
            {
                @group.UpdateStatus(on, hue, sat, bri, ct);
            }
        }

        public void UpdateUsername(string username)
        {
            // The restart follows storing the username, so the node comes back up with the new
            // login.
            Username = username;

            Host.BeginRestart();
        }
    }
}
