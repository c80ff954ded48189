/*
 * Shows the MQTT clients of a node in a read-only grid and keeps the grid current from
 * property-change notifications. LoadControl fills the Clients list from the host's "GetClientIds"
 * function, binds it to the grid and registers the panel as subnode manager. After that, connect,
 * disconnect and last-message notifications arriving in PropertyChanged edit the list, and each
 * edit rebinds the grid through InitializeList. The mouse handlers share the _allowGridScroll
 * flag, so the wheel scrolls the grid only after a click inside it.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon.Node.Common;
using RenriLia.MQTT.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using System.ComponentModel;
using System.Windows.Forms;
using BOSCommon.Interfaces;

namespace BOSConfig.Editors.Devices.MQTT
{
    public partial class ClientsPanel : ConfigControlBase, ISubnodeManager
    {
        /// <summary>
        /// Bound directly as the grid's data source; rows are matched by ClientId, which AddClient
        /// keeps unique.
        /// </summary>
        public List<Client> Clients = new List<Client>();
        /// <summary>
        /// Set by a mouse press on the grid and cleared when the pointer leaves it; passed to
        /// ScrollParent on every wheel event.
        /// </summary>
        private bool _allowGridScroll;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NodeHost Host { get; private set; }

        public ClientsPanel()
        {
            this.InitializeComponent();
        }

        public override bool Docked
        {
            get
            {
                return true;
            }
        }

        public override void LoadControl(BOSCommon.Interfaces.IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);

            Host = selectedObject;

            // The host function's result is cast straight to List<Client>, and its entries are
            // appended to whatever Clients already holds, with no duplicate check.
            foreach (var info in (List<Client>)Host.CallFunction("GetClientIds", null))
            {
                Clients.Add(info);
            }

            InitializeList();

            // Once registered, the host's notifications reach PropertyChanged.
            selectedObject.Config.RegisterSubnodeManager(this);
            dataGridView1.MouseWheel += dataGridView1_MouseWheel;
            dataGridView1.MouseDown += dataGridView1_MouseDown;
            dataGridView1.MouseLeave += dataGridView1_MouseLeave;

            DataGridViewHover hover = new DataGridViewHover(dataGridView1);
            hover.Attach();
        }

        private void InitializeList()
        {
            dataGridView1.AutoGenerateColumns = false;
            // Clearing DataSource first forces a rebind, because a List<T> raises no change events
            // and assigning the same list again would not refresh the rows after in-place edits.
            dataGridView1.DataSource = null;
            dataGridView1.DataSource = Clients;

            ControlResize.ResizeDataGridAndParent(dataGridView1, this);
        }

        public void PropertyChanged(string objectName, string propertyName, object value)
        {
            // Null values are ignored for every property, so a disconnect notification without a
            // client id changes nothing.
            if (value == null) return;
            if (objectName == Host.Path && propertyName == "ClientConnected")
            {
                AddClient(value.ToString());
            }
            else if (objectName == Host.Path && propertyName == "ClientDisconnected")
            {
                RemoveClient(value.ToString());
            }
            else if (objectName == Host.Path && propertyName == "LastMessageInfo")
            {
                // Only updates a listed client; a message from an unknown client id adds no row.
                GetLastMessageInfo((Client)value);
            }
            else if (objectName == Host.Path && propertyName == "Connected" && (bool)value == false)
            {
                // A lost connection replaces the list with a new empty one and rebinds the grid to
                // it.
                Clients = new List<Client>();
                InitializeList();
            }
        }

        public void AddClient(string clientId)
        {
            // A repeated connect for a listed client is ignored.
            if (Clients.FirstOrDefault(x => x.ClientId == clientId) != null) return;

            Client info = new Client(clientId);
            Clients.Add(info);
            InitializeList();
        }

        public void RemoveClient(string clientId)
        {
            var info = Clients.FirstOrDefault(x => x.ClientId == clientId);
            if (info == null) return;
            
            Clients.Remove(info);
            InitializeList();
        }

        private void GetLastMessageInfo(Client clientInfo)
        {
            var info = Clients.FirstOrDefault(x => x.ClientId == clientInfo.ClientId);
            if(info == null)
            {
                return;
            }
            // Copies the three message fields onto the existing row object, so its position in the
            // grid stays the same.
            info.LastTopic = clientInfo.LastTopic;
            info.LastMessage = clientInfo.LastMessage;
            info.LastMessageTime = clientInfo.LastMessageTime;
            InitializeList();
        }

        #region Attributes Dataview

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            // A click gives the grid focus and turns on wheel scrolling for it.
            _allowGridScroll = true;
            dataGridView1.Focus();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            _allowGridScroll = false;
        }

        private void dataGridView1_MouseWheel(object sender, MouseEventArgs e)
        {
            // The flag is false before any click and true after a click until MouseLeave.
            ScrollParent.ScrollParentIfNeeded(this, _allowGridScroll, e);
        }

        #endregion
    }
}
