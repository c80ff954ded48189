/*
 * Holds the settings for an MQTT broker node, either an internal broker run by the server or an
 * external broker that child clients connect to, and drives a BrokerDriver created in OnInit.
 * OnCreate sets both ports to 1883, OnInit builds the driver and fills in the local IP,
 * OnStartAsync connects only when Enabled, and OnStopAsync disconnects. The driver-event methods
 * update Connected, the shared Clients list (guarded by locking the list) and LastMessageInfo.
 * Each setter raises change notifications for the computed flags that read it, which the
 * NodeSetting filters use to show or hide dependent settings.
 */
using BOSCommon.Helpers.Hardware;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using MQTTnet;
using RenriLia.MQTT.Common;
using RenriLia.MQTT.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.MQTT
{
    /// <summary>
    /// NodeInfo places this node under the listed parent node types; Serializable, together with
    /// the SerializationInfo constructor below, lets the base class restore a saved node.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "MQTT",
              Icon = "MQTTLogo.svg",
              Parents = "DorroFen.Devices, DorroFen",
              UnsortedNode = true)]

    public class MQTT : NodeBase
    {

        #region Fields and Properties

        /// <summary>
        /// Set only by InitDriver and therefore null until OnInit has run; ConnectAsync and
        /// DisconnectAsync both check for null before using it.
        /// </summary>
        private BrokerDriver _brokerDriver;


        #region Internal Broker

        #region Internal Broker - General

        bool _useInternalBroker;
        /// <summary>
        /// Raises a change for every computed flag that reads UseInternalBroker (Enabled,
        /// ShowBrokerUserPassSettings, ShowBrokerIdRestrictionSettings, ExternalBrokerCertificate),
        /// so settings filtered on them refresh; a new flag based on this value must be added to
        /// this list.
        /// </summary>
        [NodeSetting(DisplayName = "Use Internal Broker", Description = "Use server as a broker.")]
        public bool UseInternalBroker
        {
            get { return _useInternalBroker; }
            set
            {
                _useInternalBroker = value;
                OnPropertyChanged("Enabled");
                OnPropertyChanged("ShowBrokerUserPassSettings");
                OnPropertyChanged("ShowBrokerIdRestrictionSettings");
                OnPropertyChanged("ExternalBrokerCertificate");
                OnPropertyChanged("UseInternalBroker");
            }
        }


        /// <summary>
        /// Takes effect only together with UseInternalBroker: BrokerEnabled true with
        /// UseInternalBroker false still gives Enabled false, and ConnectAsync then returns without
        /// connecting.
        /// </summary>
        bool _brokerEnabled;
        [NodeSetting(DisplayName = "Broker Enabled",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true)]
        public bool BrokerEnabled
        {
            get { return _brokerEnabled; }
            set
            {
                _brokerEnabled = value;
                OnPropertyChanged("Enabled");
                OnPropertyChanged("BrokerEnabled");
            }
        }

        /// <summary>
        /// Computed on each read, not stored; it is the gate that ConnectAsync checks, so changing
        /// either input takes effect at the next connect.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool Enabled
        {
            get { return UseInternalBroker && BrokerEnabled; }
        }

        /// <summary>
        /// Shown read-only, and OnInit overwrites it with the primary local IP on every init, so
        /// any stored value is replaced.
        /// </summary>
        string _brokerIpAddress;
        [NodeSetting(DisplayName = "Broker IP Address", Description = "IP Address of a Server",
            ReadOnly = true, FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true, Category = "Internal Broker")]
        public string BrokerIpAddress
        {
            get { return _brokerIpAddress; }
            set
            {
                _brokerIpAddress = value;
                OnPropertyChanged("BrokerIpAddress");
            }
        }

        /// <summary>
        /// Port for the internal broker, separate from Port, which belongs to the external broker;
        /// OnCreate sets it to 1883.
        /// </summary>
        int _port;
        [NodeSetting(DisplayName = "Broker Port", Description = "Port Number. ",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true, Category = "Internal Broker")]
        public int BrokerPort
        {
            get { return _port; }
            set
            {
                _port = value;
                OnPropertyChanged("BrokerPort");
            }
        }

        /// <summary>
        /// Feeds ShowBrokerUserPassSettings, so its setter raises that change as well.
        /// </summary>
        bool _enabledAuthentication;
        [NodeSetting(DisplayName = "Enabled Broker Authentication",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true, Category = "Internal Broker")]
        public bool EnabledAuthentication
        {
            get { return _enabledAuthentication; }
            set
            {
                _enabledAuthentication = value;
                OnPropertyChanged("ShowBrokerUserPassSettings");
                OnPropertyChanged("EnabledAuthentication");
            }
        }

        bool _clientIdRestriction;
        [NodeSetting(DisplayName = "Use Client ID Restriction",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true, Category = "Internal Broker")]
        public bool UseClientIdRestriction
        {
            get { return _clientIdRestriction; }
            set
            {
                _clientIdRestriction = value;
                OnPropertyChanged("ShowBrokerIdRestrictionSettings");
                OnPropertyChanged("UseClientIdRestriction");
            }
        }

        bool _storeRetainedMessages;
        [NodeSetting(DisplayName = "Store Retained Messages",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = true, Category = "Internal Broker",
            Description = "")]
        public bool StoreRetainedMessages
        {
            get { return _storeRetainedMessages; }
            set
            {
                _storeRetainedMessages = value;
                OnPropertyChanged("StoreRetainedMessages");
            }
        }

        #region Internal Broker - Authentication

        /// <summary>
        /// Filter only, never stored: true when the internal broker is in use and authentication is
        /// on, which reveals BrokerUsername and BrokerPassword.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowBrokerUserPassSettings
        {
            get { return UseInternalBroker && EnabledAuthentication; }
        }

        string _brokerUsername;
        [NodeSetting(DisplayName = "Broker Username",
            Category = "Internal Broker - Authentication",
            FilterPropertyName = "ShowBrokerUserPassSettings",
            FilterPropertyValue = true,
            Description = "Username that needs to be used to connect to a broker. " +
                          "Clients under this node, will use this username automatically. ")]
        public string BrokerUsername
        {
            get { return _brokerUsername; }
            set
            {
                _brokerUsername = value;
                OnPropertyChanged("BrokerUsername");
            }
        }

        string _brokerPass;
        [NodeSetting(DisplayName = "Broker Password",
            Category = "Internal Broker - Authentication",
            FilterPropertyName = "ShowBrokerUserPassSettings",
            FilterPropertyValue = true, 
            Description = "Password that needs to be used to connect to a broker. " +
                          "Clients under this node, will use this password automatically. ")]
        public string BrokerPassword
        {
            get { return _brokerPass; }
            set
            {
                _brokerPass = value;
                OnPropertyChanged("BrokerPassword");
            }
        }

        #endregion

        #region Internal Broker - Client Id Restriction

        /// <summary>
        /// Filter only: true when the internal broker is in use and client ID restriction is on,
        /// which reveals ClientIdLength.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ShowBrokerIdRestrictionSettings
        {
            get { return UseInternalBroker && UseClientIdRestriction; }
        }



        int _clientIdLength;
        [NodeSetting(DisplayName = "Client ID Length",
            Category = "Internal Broker - Client ID Restriction",
            FilterPropertyName = "ShowBrokerIdRestrictionSettings",
            FilterPropertyValue = true,
            Description = "Minimum client ID length required for connection to this broker. ")]
        public int ClientIdLength
        {
            get { return _clientIdLength; }
            set
            {
                _clientIdLength = value;
                OnPropertyChanged("ClientIdLength");
            }
        }
        #endregion

        #region Internal Broker - Clients panel

        /// <summary>
        /// Edited through the Devices.MQTT.ClientsPanel control and shown only for the internal
        /// broker.
        /// </summary>
        string _devices;
        [NodeSetting(DisplayName = "Clients", ConfigControl = "Devices.MQTT.ClientsPanel",
            FilterPropertyName = "UseInternalBroker", FilterPropertyValue = true)]
        public string Devices
        {
            get { return _devices; }
            set
            {
                _devices = value;
                OnPropertyChanged("Devices");
            }
        }

        #endregion

        #endregion

        #endregion


        #region External Broker

        /// <summary>
        /// The external broker settings from here on are shown only while UseInternalBroker is
        /// false.
        /// </summary>
        string _hostAddress;
        [NodeSetting(DisplayName = "Host Address",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = false,
            Category = "External Broker",
            Description = "IP address of a broker that we want to connect to with clients under this node.")]
        public string HostAddress
        {
            get { return _hostAddress; }
            set
            {
                _hostAddress = value;
                OnPropertyChanged("HostAddress");
            }
        }

        /// <summary>
        /// Set to 1883 by OnCreate; it has no DisplayName, unlike its neighbours.
        /// </summary>
        int _portNum;
        [NodeSetting(FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = false,
            Category = "External Broker")]
        public int Port
        {
            get { return _portNum; }
            set
            {
                _portNum = value;
                OnPropertyChanged("Port");
            }
        }

        string _username;
        [NodeSetting(DisplayName = "Username",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = false,
            Category = "External Broker",
            Description = "Username that needs to be used to connect to a broker. " +
                          "Clients under this node, will use this username automatically.")]
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        string _password;
        [NodeSetting(DisplayName = "Password",
            PasswordField = true,
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = false,
            Category = "External Broker",
            Description = "Password that needs to be used to connect to a broker. " +
                          "Clients under this node, will use this password automatically.")]
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        bool _sslTls;
        /// <summary>
        /// Raises ExternalBrokerCertificate as well, so the certificate settings appear or hide as
        /// TLS is toggled.
        /// </summary>
        [NodeSetting(DisplayName = "SSL/TLS",
            FilterPropertyName = "UseInternalBroker",
            FilterPropertyValue = false,
            Category = "External Broker")]
        public bool SslTls
        {
            get { return _sslTls; }
            set
            {
                _sslTls = value;
                OnPropertyChanged("ExternalBrokerCertificate");
                OnPropertyChanged("SslTls");
            }
        }

        /// <summary>
        /// True only for an external broker with SSL/TLS on; ValidateCertificate and the three
        /// certificate editors filter on it.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ExternalBrokerCertificate
        {
            get { return !UseInternalBroker && SslTls; }
        }

        bool _validateCertificate;
        [NodeSetting(DisplayName = "Validate Remote Certificate",
            FilterPropertyName = "ExternalBrokerCertificate",
            FilterPropertyValue = true,
            Category = "External Broker",
            Description = "If true, clients verify broker's certificate chain and host name.")]
        public bool ValidateCertificate
        {
            get { return _validateCertificate; }
            set
            {
                _validateCertificate = value;
                OnPropertyChanged("ValidateCertificate");
            }
        }



        /// <summary>
        /// Caption for the import button, derived from CaCertificate: "Change -&gt;" once it holds
        /// content, "Import -&gt;" when it is null or empty. The CaCertificate setter raises this
        /// property so the caption follows.
        /// </summary>
        [NodeSetting(DisplayName = "CA Certificate",
            Description = "Import Certificate Authority file.",
            Category = "External Broker",
            FilterPropertyName = "ExternalBrokerCertificate",
            FilterPropertyValue = true,
            Editor = "Devices.MQTT.FileImport")]
        public string CaCertificateEditor
        {
            get
            {
                if (!string.IsNullOrEmpty(CaCertificate))
                {
                    return "Change ->";
                }

                return "Import ->";
            }
        }

        /// <summary>
        /// Hidden storage for the imported CA content; the visible part is CaCertificateEditor.
        /// </summary>
        string _caCertificate;
        [NodeSetting(Hidden = true)]
        public string CaCertificate
        {
            get { return _caCertificate; }
            set
            {
                _caCertificate = value;
                OnPropertyChanged("CaCertificateEditor");
                OnPropertyChanged("CaCertificate");
            }
        }

        /// <summary>
        /// Same caption rule as CaCertificateEditor, based on ClientCertificate, whose setter
        /// raises this property.
        /// </summary>
        [NodeSetting(DisplayName = "Client Certificate",
            Description = "Press button import client certificate file.",
            Category = "External Broker",
            FilterPropertyName = "ExternalBrokerCertificate",
            FilterPropertyValue = true,
            Editor = "Devices.MQTT.FileImport")]
        public string ClientCertificateEditor
        {
            get
            {
                if (!string.IsNullOrEmpty(ClientCertificate))
                {
                    return "Change ->";
                }

                return "Import ->";
            }
        }

        /// <summary>
        /// Hidden storage for the imported client key; its setter refreshes ClientKeyEditor's
        /// caption.
        /// </summary>
        string _clientKey;
        [NodeSetting(Hidden = true)]
        public string ClientKey
        {
            get { return _clientKey; }
            set
            {
                _clientKey = value;
                OnPropertyChanged("ClientKeyEditor");
                OnPropertyChanged("ClientKey");
            }
        }

        /// <summary>
        /// "Change -&gt;" when ClientKey is non-empty, otherwise "Import -&gt;".
        /// </summary>
        [NodeSetting(DisplayName = "Client Key",
            Description = "Click button to import client key file.",
            Category = "External Broker",
            FilterPropertyName = "ExternalBrokerCertificate",
            FilterPropertyValue = true,
            Editor = "Devices.MQTT.FileImport")]
        public string ClientKeyEditor
        {
            get
            {
                if (!string.IsNullOrEmpty(ClientKey))
                {
                    return "Change ->";
                }

                return "Import ->";
            }
        }

        /// <summary>
        /// Hidden storage for the imported client certificate; its setter refreshes
        /// ClientCertificateEditor.
        /// </summary>
        string _clientCertificate;
        [NodeSetting(Hidden = true)]
        public string ClientCertificate
        {
            get { return _clientCertificate; }
            set
            {
                _clientCertificate = value;
                OnPropertyChanged("ClientCertificateEditor");
                OnPropertyChanged("ClientCertificate");
            }
        }
        #endregion

        #region Notifications

        /// <summary>
        /// Holds the ID of the client that most recently connected, set by OnClientConnected after
        /// the Clients list is updated; the setter notifies even when the same ID repeats.
        /// </summary>
        string _clientConnected;
        [NodeValue(Hidden = true)]
        public string ClientConnected
        {
            get { return _clientConnected; }
            set
            {
                _clientConnected = value;
                OnPropertyChanged("ClientConnected");
            }
        }

        /// <summary>
        /// Holds the ID of the client that most recently disconnected, set by OnClientDisconnected
        /// after its removal from Clients.
        /// </summary>
        string _clientDisconnected;
        [NodeValue(Hidden = true)]
        public string ClientDisconnected
        {
            get { return _clientDisconnected; }
            set
            {
                _clientDisconnected = value;
                OnPropertyChanged("ClientDisconnected");
            }
        }

        bool _connected;
        /// <summary>
        /// Not persisted, so it starts false on each load until ConnectionEstablished sets it.
        /// </summary>
        [NodeValue(DisplayName = "Connected", ReadOnly = true, PersistToDatabase = false)]
        public bool Connected
        {
            get { return _connected; }
            set
            {
                _connected = value;
                OnPropertyChanged("Connected");
            }
        }
        #endregion

        #region Last Message

        /// <summary>
        /// Refers to the same Client object that is stored in Clients, not a copy, so later
        /// messages from that client change it in place.
        /// </summary>
        Common.Client _clientMessageInfo;
        [NodeValue(Hidden = true)]
        public Common.Client LastMessageInfo
        {
            get { return _clientMessageInfo; }
            set
            {
                _clientMessageInfo = value;
                OnPropertyChanged("LastMessageInfo");
            }
        }

        #endregion

        #endregion

        public MQTT()
        {
            
        }

        public MQTT(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Both ports start at 1883, the standard unencrypted MQTT port.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            Port = 1883;
            BrokerPort = 1883;
        }

        #region Clients

        /// <summary>
        /// Live list of connected clients kept by the driver events below (on the broker's threads,
        /// under a lock of the list); GetClientIds gives a copy, which the server's answer enumerates.
        /// </summary>
        public List<Common.Client> Clients = new List<Common.Client>();

        /// <summary>
        /// The copy is made under the same lock that AddClient and RemoveClient take, so callers
        /// can enumerate it while the live list changes; the copied list still shares the Client
        /// objects.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<Common.Client> GetClientIds()
        {
            lock (Clients)
                return Clients.ToList();
        }

        #endregion

        #region Start / Stop

        /// <summary>
        /// Builds the driver before resolving the address, so a failure in GetPrimaryLocalIP leaves
        /// the driver already in place.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            InitDriver();

            BrokerIpAddress = NetworkAddressHelper.GetPrimaryLocalIP().ToString();
        }

        /// <summary>
        /// Convenience overload that passes a null bound address on to BrokerDriver.
        /// </summary>
        public void InitDriver() => InitDriver(boundAddress: null);
        public void InitDriver(IPAddress boundAddress)
        {
            // A second call replaces the reference, and later ConnectAsync or DisconnectAsync
            // calls act only on the new driver.
            _brokerDriver = new BrokerDriver(this, boundAddress);

          
        }

        /// <summary>
        /// The base start runs first. ConnectAsync reports its own failures through Host.Exception
        /// instead of throwing, so startup completes even when the connection fails.
        /// </summary>
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            await ConnectAsync();
        }

        /// <summary>
        /// DisconnectAsync has no try/catch, so an exception from the driver propagates out of the
        /// stop.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            await DisconnectAsync();
        }
        #endregion

        #region Connect / Disconnect

        /// <summary>
        /// Returns quietly when Enabled is false, and writes a debug error when the driver is null.
        /// Any exception from the driver is passed to Host.Exception tagged "[ConnectionError]" and
        /// not rethrown.
        /// </summary>
        public async Task ConnectAsync()
        {
            try
            {
                if (!Enabled) { return; }
                if (_brokerDriver == null)
                {
                    WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Error,
                        "MQTT broker driver is null.");
                    return;
                }

                await _brokerDriver.ConnectAsync();
            }
            catch(Exception e)
            {
                Host.Exception("[ConnectionError]", e);
            }
        }

        public async Task DisconnectAsync()
        {
            if (_brokerDriver != null)
            {
                await _brokerDriver.DisconnectAsync();
            }
        }

         #endregion

        #region Driver Events

        /// <summary>
        /// Driver callback; its only effect is to set the non-persisted Connected value to true.
        /// </summary>
        public void ConnectionEstablished()
        {
            Connected = true;
        }

        /// <summary>
        /// Driver callback; sets Connected to false and leaves the Clients list untouched.
        /// </summary>
        public void ConnectionDropped()
        {
            Connected = false;
        }

        /// <summary>
        /// The list is updated before ClientConnected is set, so anything reacting to that change
        /// already finds the ID through GetClientIds.
        /// </summary>
        public void OnClientConnected(string clientId)
        {
            AddClient(clientId);
            ClientConnected = clientId;
        }


        /// <summary>
        /// Removal happens before ClientDisconnected is set, so a listener no longer sees the ID in
        /// GetClientIds.
        /// </summary>
        public void OnClientDisconnected(string clientId)
        {
            RemoveClient(clientId);
            ClientDisconnected = clientId;
        }

        #endregion

        #region Clients

        /// <summary>
        /// The lookup and the insert run under one lock, so two connects with the same ID add only
        /// one entry; a duplicate ID is ignored. clientList and Clients are the same object.
        /// </summary>
        public void AddClient(string clientId)
        {
            var clientList = Clients;
            lock (clientList)
            {
                var client = clientList.FirstOrDefault(x => x.ClientId == clientId);
                if (client != null)
                {
                    return;
                }
                var newClient = new Common.Client(clientId);
                Clients.Add(newClient);
            }
        }

        /// <summary>
        /// An unknown ID is a no-op. Only the first match is removed, which is enough because
        /// AddClient keeps IDs unique.
        /// </summary>
        public void RemoveClient(string clientId)
        {
            lock (Clients)
            {
                var client = Clients.FirstOrDefault(x => x.ClientId == clientId);
                if (client == null) { return; }
                Clients.Remove(client);
            }
        }

        #endregion

        #region Messages
        /// <summary>
        /// Only the lookup is locked; the found Client's fields are then written outside the lock.
        /// The payload becomes text through MQTTnet's ConvertPayloadToString, and the time uses the
        /// "G" format of the current culture. When the sender is not in Clients, nothing is
        /// recorded and LastMessageInfo becomes null.
        /// </summary>
        public void OnMessageReceived(string clientId, MqttApplicationMessage applicationMessage)
        {
           
            var clientList = Clients;
            Common.Client client;
            lock (clientList)
                client = clientList.FirstOrDefault(x => x.ClientId == clientId);
            if (client != null)
            {
                client.LastTopic = applicationMessage.Topic;
                client.LastMessage = applicationMessage.ConvertPayloadToString();
                client.LastMessageTime = DateTime.Now.ToString("G");
            }

            LastMessageInfo = client;

        }

        #endregion
    }
}
