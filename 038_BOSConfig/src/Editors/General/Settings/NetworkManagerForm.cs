/*
 * Edits the network setup of the interfaces of the node behind a NodeHost, using CallFunction
 * calls that name the operation as a string. The IPv4 and IPv6 sections sit in a two-section
 * accordion. The constructor loads the interface list into the combo box. Each selection change
 * runs GetState, which reads the interface's enabled state, adapter settings and speed-test flag
 * into the controls; the radio-button handlers then enable or disable the address fields. Enable
 * and Disable send a change and re-read the state, each Apply button sends one address family and
 * closes the dialog, and a three-second timer keeps the speed-test check box in step with the
 * node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using BOSCommon.Helpers.Network;
using BOSCommon.Node.Common;
using BOSCommon.Services.Network;
using Timer = System.Windows.Forms.Timer;

namespace BOSConfig.Editors.General.Settings;

/// <summary>
/// Dialog for configuring the network settings on supported linux devices
/// </summary>
public partial class NetworkManagerForm : Form
{
    /// <summary>
    /// Set once in the constructor; every read or write of device state in this form goes through
    /// its CallFunction.
    /// </summary>
    private readonly NodeHost mHost;
    /// <summary>
    /// A Windows Forms timer, so its Tick handler runs on the UI thread and may touch controls
    /// directly.
    /// </summary>
    private readonly Timer _refreshTimer = new Timer();

    public NetworkManagerForm(NodeHost host)
    {
        mHost = host;
        
        InitializeComponent();
        // Repeats the collapsed and expanded state that InitializeComponent leaves. Opening and
        // closing rely on Height > 0 of ipv4Content and ipv6Content to mean that a section is
        // open.
        SetInitialAccordionState();
        var list = (List<NetworkInterface>)mHost.CallFunction("GetNetworkInterfaces");
        // Binds the interface list. Later selection changes reach GetState through
        // comboBoxInterfaces_SelectedIndexChanged, and DisplayMember shows each entry by its Name
        // property.
        comboBoxInterfaces.DataSource = list;
        comboBoxInterfaces.DisplayMember = "Name";
        
        // Polls the speed-test flag every 3000 ms so that changes made elsewhere show up while the
        // dialog is open.
        _refreshTimer.Interval = 3000; // 3 seconds
        _refreshTimer.Tick += RefreshTimer_Tick;
        _refreshTimer.Start();
    }
    
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // The timer is stopped and disposed here, so no tick reaches the node after the form has
        // closed.
        _refreshTimer.Stop();
        _refreshTimer.Dispose();
        base.OnFormClosed(e);
    }

    private void SetInitialAccordionState()
    {
        // Height 0 marks IPv6 as collapsed for SectionButton_Click and AccordionButton_Paint;
        // Visible alone is not what they check.
        ipv6Content.Height = 0;
        ipv6Content.Visible = false;
        ipv4Content.Visible = true;
        ipv4ContentPanel.Visible = true;
        ipv6ContentPanel.Visible = false;
    }

    /// <summary>
    /// Reads all state for the selected interface into the controls. If nothing is selected, the
    /// cast gives null and reading Name throws; the calling handler turns that into an error box.
    /// Setting the check box and radio buttons here raises their CheckedChanged handlers, which
    /// also runs SetAutoSpeedTest and enables or disables the address field panels.
    /// </summary>
    private void GetState()
    {
        var speedtestenabled = (bool)mHost.CallFunction("GetAutoSpeedTest");
        checkBoxAutomaticSpeedTest.Checked = speedtestenabled;
        
        bool interfacestate = (bool)mHost.CallFunction("GetWlanInterfaceState", ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name);
        if (interfacestate)
        {
            SetEnabledStatus();
        }
        else
        {
            SetDisabledStatus();
        }
        
        // One settings object carries both the IPv4 and IPv6 values for the interface, looked up
        // by its name.
        NetworkAdapterSettings iPSetting = (NetworkAdapterSettings)mHost.CallFunction("GetNetworkInterfaceSettings", ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name);

        if (iPSetting.DHCPEnabled == true)
        {
            ipv4radioButtonObtainIpAutomatically.Checked = true;
        }
        else
        {
            ipv4radioButtonUseIpAddress.Checked = true;
        }

        // This runs after SetEnabledStatus or SetDisabledStatus, so the kernel IPv6 flag has the
        // last word on whether the IPv6 panel is enabled.
        bool ipv6Disabled = iPSetting.IPv6KernelDisabled;
        ipv6labelDisabledWarning.Visible = ipv6Disabled;
        ipv6ContentPanel.Enabled = !ipv6Disabled;
        ipv6ApplyButtonPanel.Visible = !ipv6Disabled;

        if (!ipv6Disabled)
        {
            // Router advertisements or DHCPv6 both count as automatic. Only when both are off is
            // the static option selected.
            if (iPSetting.IPv6AcceptRA || iPSetting.IPv6DHCP)
            {
                ipv6radioButtonObtainIpAutomatically.Checked = true;
            }
            else
            {
                ipv6radioButtonUseIpAddress.Checked = true;
            }
        }


        ipv4textBoxIpAddress.Text = iPSetting.ServerIP;
        ipv4textBoxSubnetMask.Text = iPSetting.Subnet;
        ipv4textBoxGateway.Text = iPSetting.Gateway;
        ipv4textBoxPreferredDNS.Text = iPSetting.PrimaryDNS;
        ipv4textBoxAlternateDNS.Text = iPSetting.SecondaryDNS;
        ipv6textBoxIpAddress.Text = ipv6Disabled ? "" : iPSetting.IPv6ServerIP;
        // A prefix length of 0 is shown as an empty box instead of "0"; for example, 64 shows as
        // "64".
        ipv6textBoxPrefixLength.Text = ipv6Disabled || iPSetting.IPv6PrefixLength == 0 ? "" : iPSetting.IPv6PrefixLength.ToString();
        ipv6textBoxGateway.Text = ipv6Disabled ? "" : iPSetting.IPv6Gateway;
        ipv6textBoxPreferredDNS.Text = ipv6Disabled ? "" : iPSetting.IPv6PrimaryDNS;
        ipv6textBoxAlternateDNS.Text = ipv6Disabled ? "" : iPSetting.IPv6SecondaryDNS;
        // Runs after the IPv6 address text is filled, because the scope label is derived from that
        // text.
        UpdateIPv6Annotations();
    }

    /// <summary>
    /// Adds a scope hint to the IPv6 address label only in automatic mode, for example "IP address:
    /// (link-local)". In static mode the label is plain.
    /// </summary>
    private void UpdateIPv6Annotations()
    {
        bool dhcpOrRa = ipv6radioButtonObtainIpAutomatically.Checked;

        ipv6radioButtonObtainIpAutomatically.Text = "Obtain an IP address automatically";
        ipv6label1.Text = dhcpOrRa ? $"IP address: ({GetIPv6ScopeLabel(ipv6textBoxIpAddress.Text)})" : "IP address:";
    }

    private static string GetIPv6ScopeLabel(string ipv6Address)
    {
        if (string.IsNullOrWhiteSpace(ipv6Address))
        {
            return "none";
        }

        if (IPAddress.TryParse(ipv6Address, out var address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
        {
            return address.IsIPv6LinkLocal ? "link-local" : "global";
        }

        return "none";

    }

    /// <summary>
    /// Shows the interface as disabled. Only Enable is active and highlighted, and both address
    /// sections and their Apply buttons are locked.
    /// </summary>
    private void SetDisabledStatus()
    {
        buttonEnable.Enabled = true;
        buttonEnable.BackColor = Color.PaleGreen;
        buttonDisable.Enabled = false;
        buttonDisable.BackColor = SystemColors.Control;
        ipv4ContentPanel.Enabled = false;
        ipv4buttonApply.Enabled = false;
        ipv6ContentPanel.Enabled = false;
        ipv6buttonApply.Enabled = false;
    }

    /// <summary>
    /// Mirror of SetDisabledStatus for an active interface: Disable is highlighted and both
    /// sections can be edited.
    /// </summary>
    private void SetEnabledStatus()
    {
        buttonEnable.Enabled = false;
        buttonEnable.BackColor = SystemColors.Control;
        buttonDisable.Enabled = true;
        buttonDisable.BackColor = Color.LightCoral;
        ipv4ContentPanel.Enabled = true;
        ipv4buttonApply.Enabled = true;
        ipv6ContentPanel.Enabled = true;
        ipv6buttonApply.Enabled = true;
    }

    private void comboBoxInterfaces_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            GetState();
        }
        catch (Exception)
        {
            HandleError("An error occured with switching network interfaces");
        }
    }

    private void buttonEnable_Click(object sender, EventArgs e)
    {
        try
        {
            if (comboBoxInterfaces.SelectedValue == null)
            {
                return;
            }

            buttonEnable.Text = "Enabling...";
            buttonEnable.Enabled = false;
            // Lets the "Enabling..." text and disabled look paint before the call below, which
            // holds the UI thread until the node answers.
            Application.DoEvents();

            mHost.CallFunction("SetWlanEnabledState", ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name, true);
            // Re-reads the state so the buttons and fields match what the node reports. The button
            // text is then restored.
            GetState();

            buttonEnable.Text = "Enable";
        }
        catch (Exception)
        {
            HandleError("An error occured with enabling the interface");
        }
    }

    private void buttonDisable_Click(object sender, EventArgs e)
    {
        try
        {
            if (comboBoxInterfaces.SelectedValue == null)
            {
                return;
            }
            string interfaceName = ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name;
            // The match is exact and case-sensitive, so only the names "Ethernet" and "eth0" are
            // refused.
            bool IsEthernetName = (interfaceName == "Ethernet" || interfaceName == "eth0") ? true : false;
            if (IsEthernetName)
            {
                MessageBox.Show("Can not disable main network interface.");
                return;
            }

            // Only an explicit Yes goes on; closing the box or answering No leaves the interface
            // untouched.
            if (MessageBox.Show("Are you sure you want to disable the network interface? Disabling the wrong interface can break the connection to controller!", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
            {
                return;
            }

            buttonDisable.Text = "Disabling...";
            buttonDisable.Enabled = false;
            Application.DoEvents();

            mHost.CallFunction("SetWlanEnabledState", interfaceName, false);
            GetState();

            buttonDisable.Text = "Disable";
        }
        catch (Exception)
        {
            HandleError("An error occured with disabling the interface");
        }
    }

    /// <summary>
    /// Shared by both "use the following address" radio buttons; sender tells which family's field
    /// panel follows the checked state. IPv6 also refreshes the scope label.
    /// </summary>
    private void radioButtonUseIpAddress_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if (sender == ipv4radioButtonUseIpAddress)
            {
                ipv4dataFieldsPanel.Enabled = ipv4radioButtonUseIpAddress.Checked;
            }
            else if (sender == ipv6radioButtonUseIpAddress)
            {
                ipv6dataFieldsPanel.Enabled = ipv6radioButtonUseIpAddress.Checked;
                UpdateIPv6Annotations();
            }
        }
        catch (Exception)
        {
            HandleError("An error occured with clicking on the radio button");
        }
    }

    /// <summary>
    /// Inverse of the handler above. When automatic is checked, that family's field panel is
    /// disabled.
    /// </summary>
    private void radioButtonObtainIpAutomatically_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if (sender == ipv4radioButtonObtainIpAutomatically)
            {
                ipv4dataFieldsPanel.Enabled = !ipv4radioButtonObtainIpAutomatically.Checked;
            }
            else if (sender == ipv6radioButtonObtainIpAutomatically)
            {
                ipv6dataFieldsPanel.Enabled = !ipv6radioButtonObtainIpAutomatically.Checked;
                UpdateIPv6Annotations();
            }
        }
        catch
        {
            HandleError("An error occured with clicking on the radio button");
        }
    }

    private void ipv4buttonApply_Click(object sender, EventArgs e)
    {
        try
        {
            // Validation
            if (ipv4radioButtonUseIpAddress.Checked)
            {
                if (!NetworkAddressValidation.IsValidIPv4(ipv4textBoxIpAddress.Text))
                {
                    MessageBox.Show("Please enter a valid IP address.", "Invalid IP address",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!NetworkAddressValidation.IsValidSubnetMask(ipv4textBoxSubnetMask.Text))
                {
                    MessageBox.Show("Please enter a valid subnet mask.", "Invalid subnet mask",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!NetworkAddressValidation.IsValidIPv4(ipv4textBoxGateway.Text))
                {
                    MessageBox.Show("Please enter a valid gateway address.", "Invalid gateway",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!string.IsNullOrEmpty(ipv4textBoxPreferredDNS.Text) && !NetworkAddressValidation.IsValidIPv4(ipv4textBoxPreferredDNS.Text))
                {
                    MessageBox.Show("Preferred DNS server address is not valid.", "Invalid DNS",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!string.IsNullOrEmpty(ipv4textBoxAlternateDNS.Text) && !NetworkAddressValidation.IsValidIPv4(ipv4textBoxAlternateDNS.Text))
                {
                    MessageBox.Show("Alternate DNS server address is not valid.", "Invalid DNS",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // The name is taken from the current selection, and DHCPEnabled follows the automatic
            // radio button, so one object describes either mode.
            NetworkAdapterSettings iPSetting = new NetworkAdapterSettings()
            {
                Name = ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name,
                DHCPEnabled = ipv4radioButtonObtainIpAutomatically.Checked,
                ServerIP = ipv4textBoxIpAddress.Text,
                Subnet = ipv4textBoxSubnetMask.Text,
                Gateway = ipv4textBoxGateway.Text,
                PrimaryDNS = ipv4textBoxPreferredDNS.Text,
                SecondaryDNS = ipv4textBoxAlternateDNS.Text,
            };

            ipv4buttonApply.Text = "Applying...";
            ipv4buttonApply.Enabled = false;
            Application.DoEvents();

            // The second argument 4 selects the IPv4 part of the settings; the IPv6 button passes
            // 6. The dialog closes right after the call returns.
            mHost.CallFunction("SetNetworkSettings", iPSetting, 4);
            Close();
        }
        catch (Exception)
        {
            HandleError("An error occured with clicking on apply button");
        }
    }

    private void ipv6buttonApply_Click(object sender, EventArgs e)
    {
        try
        {
            if (ipv6radioButtonUseIpAddress.Checked)
            {
                if (!NetworkAddressValidation.IsValidIPv6(ipv6textBoxIpAddress.Text))
                {
                    MessageBox.Show("Please enter a valid IP address.", "Invalid IP address",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Empty or non-numeric text fails TryParse before the range check runs.
                if (!int.TryParse(ipv6textBoxPrefixLength.Text, out var prefixLength) || !NetworkAddressValidation.IsValidIPv6PrefixLength(prefixLength))
                {
                    MessageBox.Show("Please enter a valid prefix length.", "Invalid prefix length",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!NetworkAddressValidation.IsValidIPv6(ipv6textBoxGateway.Text))
                {
                    MessageBox.Show("Please enter a valid gateway address.", "Invalid gateway",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!string.IsNullOrEmpty(ipv6textBoxPreferredDNS.Text) && !NetworkAddressValidation.IsValidIPv6(ipv6textBoxPreferredDNS.Text))
                {
                    MessageBox.Show("Preferred DNS server address is not valid.", "Invalid DNS",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!string.IsNullOrEmpty(ipv6textBoxAlternateDNS.Text) && !NetworkAddressValidation.IsValidIPv6(ipv6textBoxAlternateDNS.Text))
                {
                    MessageBox.Show("Alternate DNS server address is not valid.", "Invalid DNS",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The comparison is on text, ignoring case. "2001:db8::1" and "2001:DB8::1" count
                // as equal, but "2001:db8:0::1" does not match "2001:db8::1".
                if (!string.IsNullOrEmpty(ipv6textBoxPreferredDNS.Text) && !string.IsNullOrEmpty(ipv6textBoxAlternateDNS.Text) &&
                    string.Equals(ipv6textBoxPreferredDNS.Text, ipv6textBoxAlternateDNS.Text, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Preferred and alternate DNS server addresses must not be the same.", "Invalid DNS",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // One radio button sets both automatic flags, which is how GetState reads either flag
            // back as automatic.
            bool dhcpOrRa = ipv6radioButtonObtainIpAutomatically.Checked;

            NetworkAdapterSettings iPSetting = new NetworkAdapterSettings()
            {
                Name = ((NetworkInterface)comboBoxInterfaces.SelectedValue).Name,
                IPv6AcceptRA = dhcpOrRa,
                IPv6DHCP = dhcpOrRa,
                IPv6Static = !dhcpOrRa,
                IPv6ServerIP = ipv6textBoxIpAddress.Text,
                IPv6Gateway = ipv6textBoxGateway.Text,
                IPv6PrimaryDNS = ipv6textBoxPreferredDNS.Text,
                IPv6SecondaryDNS = ipv6textBoxAlternateDNS.Text,
            };

            // TryParse leaves 0 when it fails. In automatic mode an empty box therefore sends a
            // prefix length of 0, which GetState shows again as an empty box.
            int.TryParse(ipv6textBoxPrefixLength.Text, out var parsedPrefixLength);
            iPSetting.IPv6PrefixLength = parsedPrefixLength;

            ipv6buttonApply.Text = "Applying...";
            ipv6buttonApply.Enabled = false;
            Application.DoEvents();

            mHost.CallFunction("SetNetworkSettings", iPSetting, 6);
            Close();
        }
        catch (Exception)
        {
            HandleError("An error occured with clicking on apply button");
        }
    }

    /// <summary>
    /// Draws the whole header button by hand: a background fill, the title from x=10, a ▲ or ▼ in
    /// the rightmost 25 pixels, and a one-pixel border. The arrow points up while that button's
    /// section has Height &gt; 0. Any button other than ipv4Button is titled "IPv6".
    /// </summary>
    private void AccordionButton_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Button button)
            {
                return;
            }

            var rect = button.ClientRectangle;
            e.Graphics.Clear(button.BackColor);

            string indicator = (button == ipv4Button ? ipv4Content.Height > 0 : ipv6Content.Height > 0) ? "▲" : "▼";
            string title = button == ipv4Button ? "IPv4" : "IPv6";

            TextRenderer.DrawText(e.Graphics, title, button.Font,
                new Rectangle(10, 0, rect.Width - 40, rect.Height), Color.Black,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);

            TextRenderer.DrawText(e.Graphics, indicator, button.Font,
                new Rectangle(rect.Width - 25, 0, 20, rect.Height), Color.Gray,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

            using (var penBorder = new Pen(Color.LightGray))
            {
                e.Graphics.DrawRectangle(penBorder, 0, 0, rect.Width - 1, rect.Height - 1);
            }
        }
        catch (Exception)
        {
            HandleError("An error occured with rendering");
        }
    }

    /// <summary>
    /// Clicking the header of the open section does nothing, so exactly one section stays open.
    /// Otherwise both are collapsed and the clicked one is opened, sized to its inner panel.
    /// </summary>
    private void SectionButton_Click(object sender, EventArgs e)
    {
        try
        {
            bool isIPv4 = sender == ipv4Button;
            bool isIPv4Opened = ipv4Content.Height > 0;
            bool isIPv6Opened = ipv6Content.Height > 0;

            if (isIPv4 && isIPv4Opened)
            {
                return;
            }

            if (!isIPv4 && isIPv6Opened)
            {
                return;
            }

            ipv4Content.Height = 0;
            ipv4Content.Visible = false;
            ipv4ContentPanel.Visible = false;

            ipv6Content.Height = 0;
            ipv6Content.Visible = false;

            if (isIPv4)
            {
                if (!isIPv4Opened)
                {
                    ipv4ContentPanel.Visible = true;
                    ipv4Content.Height = ipv4ContentPanel.Height;
                    ipv4Content.Visible = true;
                }
            }
            else
            {
                if (!isIPv6Opened)
                {
                    ipv6ContentPanel.Visible = true;
                    ipv6Content.Height = ipv6ContentPanel.Height + ipv6Content.Padding.Vertical;
                    ipv6Content.Visible = true;
                }
            }

            // The accordion does not size itself, so its height is recomputed from the parts. With
            // IPv4 open and the designer sizes this is 30 + 333 + 30 + 0 = 393.
            accordion.Height = ipv4Button.Height + ipv4Content.Height + ipv6Button.Height + ipv6Content.Height;
            RefreshAccordionButtons();
        }
        catch (Exception)
        {
            HandleError("An error occured with opening the section");
        }
    }

    /// <summary>
    /// Shows a fixed message in an error box; the exception itself is not passed in or shown.
    /// </summary>
    private static void HandleError(string errorText)
    {
        MessageBox.Show($"{errorText}", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Invalidate followed by Update repaints both headers at once, so the arrows match the new
    /// heights.
    /// </summary>
    private void RefreshAccordionButtons()
    {
        ipv4Button.Invalidate();
        ipv6Button.Invalidate();
        ipv4Button.Update();
        ipv6Button.Update();
    }

    /// <summary>
    /// Every change of Checked is written to the node, including changes made by code in GetState
    /// and RefreshTimer_Tick.
    /// </summary>
    private void checkBoxAutomaticSpeedTest_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            var speedtestenabled = checkBoxAutomaticSpeedTest.Checked;
            mHost.CallFunction("SetAutoSpeedTest", speedtestenabled);
        }
        catch (Exception)
        {
            HandleError("An error occured with changing the speed test setting");
        }
    }

    private void RefreshTimer_Tick(object sender, EventArgs e)
    {
        bool current;
        try
        {
            current = (bool)mHost.CallFunction("GetAutoSpeedTest");
        }
        catch (Exception)
        {
            // The poll is skipped; the next tick tries again.
            return;
        }
        // When the values differ, this assignment raises CheckedChanged, whose handler sends the
        // same value back through SetAutoSpeedTest.
        if (checkBoxAutomaticSpeedTest.Checked != current)
        {
            checkBoxAutomaticSpeedTest.Checked = current;
        }
    }
}
