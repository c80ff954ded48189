/*
 * Controls a server's wireless adapters by calling named functions on the host node: list the
 * adapters, read whether one is on and which network it is linked to, switch it, scan, connect
 * with a password and disconnect. Every button and the adapter combo go through Run, which makes
 * the call and then reads the chosen adapter's state again, so the label and buttons match the
 * server after each action. The adapter list is loaded once, in the constructor. An exception from
 * any host call is shown in a message box rather than leaving the handler.
 */
using BOSCommon.Node.Common;
using BOSCommon.Services.Network;

namespace BOSConfig.Editors.General.Settings;

/// <summary>
/// The server's Wi-Fi (Building's Wireless setting, WirelessManagerEditor): its wireless interfaces,
/// whether one is on and the network it is on, switching it on and off, the networks in reach and
/// connecting to one or leaving it; all through Building's Wlan functions.
/// </summary>
public class WirelessManagerForm : Form
{
    private readonly NodeHost mHost;
    /// <summary>
    /// DisplayMember shows each NetworkInterface by its Name, the same value InterfaceName sends to
    /// the host.
    /// </summary>
    private readonly ComboBox comboBoxInterfaces = new() { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
    private readonly Label labelState = new() { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
    private readonly ListBox listBoxNetworks = new() { Dock = DockStyle.Fill };
    private readonly TextBox textBoxPassword = new() { Dock = DockStyle.Bottom, UseSystemPasswordChar = true };
    private readonly Button buttonSwitch = new() { Width = 90 };
    private readonly Button buttonScan = new() { Text = "Scan", Width = 90 };
    private readonly Button buttonConnect = new() { Text = "Connect", Width = 90 };
    private readonly Button buttonDisconnect = new() { Text = "Disconnect", Width = 90 };

    public WirelessManagerForm(NodeHost host)
    {
        mHost = host;
        Text = "Wireless";
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(420, 380);
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
        buttons.Controls.AddRange([buttonSwitch, buttonScan, buttonConnect, buttonDisconnect]);
        // The fill list is added first. The control added last docks first, so the combo is at the
        // very top with the state label under it, and the button row is at the bottom under the
        // password box.
        Controls.Add(listBoxNetworks);
        Controls.Add(new Label { Dock = DockStyle.Bottom, Text = "Password:", Height = 20 });
        Controls.Add(textBoxPassword);
        Controls.Add(buttons);
        Controls.Add(labelState);
        Controls.Add(comboBoxInterfaces);

        // Reads the current state from the server and sends its negation, so a state changed
        // elsewhere is still flipped.
        buttonSwitch.Click += (s, e) => Run(() => mHost.CallFunction("SetWlanEnabledState", InterfaceName, !(bool)mHost.CallFunction("GetWlanInterfaceState", InterfaceName)));
        // The scan result replaces the list's data source; the cast needs the host to return a
        // List<string>.
        buttonScan.Click += (s, e) => Run(() => listBoxNetworks.DataSource = (List<string>)mHost.CallFunction("WlanScan", InterfaceName));
        // With no network selected, SelectedItem as string passes null to WlanConnect.
        buttonConnect.Click += (s, e) => Run(() => mHost.CallFunction("WlanConnect", InterfaceName, listBoxNetworks.SelectedItem as string, textBoxPassword.Text));
        buttonDisconnect.Click += (s, e) => Run(() => mHost.CallFunction("WlanDisconnect", InterfaceName));
        // An empty action, so only ShowState runs and the label and buttons follow the newly
        // chosen interface.
        comboBoxInterfaces.SelectedIndexChanged += (s, e) => Run(() => { });
        Run(() => comboBoxInterfaces.DataSource = (List<NetworkInterface>)mHost.CallFunction("GetWlanInterfaces"));
    }

    /// <summary>
    /// Null when nothing is selected, which ShowState reads as the server having no interface.
    /// </summary>
    private string InterfaceName => (comboBoxInterfaces.SelectedItem as NetworkInterface)?.Name;

    /// <summary>Does what the user asked and shows the chosen interface's state again; an error is shown.</summary>
    private void Run(Action action)
    {
        try
        {
            action();
            // ShowState is inside the try, so a failing state query is reported as well. After a
            // failed action the state is not shown again.
            ShowState();
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Wireless", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void ShowState()
    {
        bool chosen = InterfaceName != null;
        // The && short-circuits, so the host is never asked about a null interface name.
        bool on = chosen && (bool)mHost.CallFunction("GetWlanInterfaceState", InterfaceName);
        string network = on ? (string)mHost.CallFunction("GetWlanInterfaceLinkState", InterfaceName) : "";
        // For example, an interface that is on with an empty link name shows "Switched on, not
        // connected."
        labelState.Text = !chosen ? "The server has no wireless interface." : !on ? "Switched off." : string.IsNullOrEmpty(network) ? "Switched on, not connected." : "Connected to " + network + ".";
        buttonSwitch.Text = on ? "Switch off" : "Switch on";
        buttonSwitch.Enabled = chosen;
        // Scan, Connect and Disconnect need the interface switched on; Switch only needs one to be
        // chosen.
        buttonScan.Enabled = buttonConnect.Enabled = buttonDisconnect.Enabled = on;
    }
}
