/*
 * Edits one BACnet address in a modal dialog. The constructor loads the given address, or a new
 * one, into the controls and shows only the fields that the chosen connection type uses. On OK,
 * TryApplyAddress writes that type's fields back into the same Address object. If validation
 * fails, a message box is shown and DialogResult is reset so the dialog stays open. BACnet/IP and
 * IPv6 addresses are stored as raw address bytes followed by a two-byte big-endian port, and
 * LoadAddress decodes them the same way. Window bounds are restored on open and saved on closing.
 */
using System.IO.BACnet;
using System.Net;
using System.Net.Sockets;
using RenriLia.BACnet.Common;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Devices.BACnet;

public partial class BACnetAddressEditorForm : Form
{
	/// <summary>
	/// 0xBAC0 is 47808, the standard BACnet/IP UDP port. It is used when the address has no port
	/// and as the port output when decoding fails.
	/// </summary>
	private const int DefaultBacnetPort = 0xBAC0;

	public BACnetAddress Address { get; }

	public BACnetAddressEditorForm(BACnetAddress? address)
	{
		// The property is get-only, so the dialog edits this one instance in place and the caller
		// reads it back after OK.
		Address = address ?? new BACnetAddress();

		InitializeComponent();
		// The options must be in the combo box before LoadAddress tries to select one of them.
		LoadAddressTypes();
		LoadAddress();
		UpdateVisibleFields();
		AppDataStorage.ApplyFormBounds(this);
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		AppDataStorage.SaveFormBounds(this);
		base.OnFormClosing(e);
	}

	private void LoadAddress()
	{
		SelectAddressType(Address.AddressType);
		// Clamp keeps NumericUpDown.Value from throwing on out-of-range data. For example, network
		// 70000 is shown as 65535, and port 0 falls back to 47808.
		_networkNumberInput.Value = Clamp(Address.NetworkNumber, _networkNumberInput);
		_portInput.Value = Clamp(Address.Port > 0 ? Address.Port : DefaultBacnetPort, _portInput);
		// The first address byte is loaded as the MS/TP MAC whatever the type is; a null or empty
		// address gives 0.
		_mstpMacInput.Value = Address.Address is { Length: > 0 } ? Clamp(Address.Address[0], _mstpMacInput) : 0;

		if (Address.AddressType == BacnetAddressTypes.IP &&
			TryGetIPv4Address(Address.Address, out IPAddress? ipAddress, out int port))
		{
			_ipAddressTextBox.Text = ipAddress!.ToString();
			_portInput.Value = Clamp(port, _portInput);
		}
		else
		{
			_ipAddressTextBox.Text = Address.IPAddress ?? "";
		}

		// The MAC is filled in only when there are exactly six bytes; otherwise the box keeps its
		// empty designer text.
		if (Address.AddressType == BacnetAddressTypes.Ethernet && Address.Address?.Length == 6)
		{
			_ethernetMacTextBox.Text = FormatMacAddress(Address.Address);
		}

		if (Address.AddressType == BacnetAddressTypes.IPV6 &&
			TryGetIPv6Address(Address.Address, out IPAddress? ipv6Address, out int ipv6Port))
		{
			_ipv6AddressTextBox.Text = ipv6Address!.ToString();
			_portInput.Value = Clamp(ipv6Port, _portInput);
		}

		_routedSourceTextBox.Text = GetRoutedSourceText(Address);
	}

	private void UpdateVisibleFields()
	{
		BacnetAddressTypes addressType = SelectedAddressType;
		// Direct IP (None) shows IP and port but no network number. PTP shows only the network
		// number.
		bool usesNetwork = addressType != BacnetAddressTypes.None;
		bool usesIp = addressType is BacnetAddressTypes.None or BacnetAddressTypes.IP;
		bool usesPort = addressType is BacnetAddressTypes.None or BacnetAddressTypes.IP or BacnetAddressTypes.IPV6;
		bool usesMstpMac = addressType == BacnetAddressTypes.MSTP;
		bool usesEthernet = addressType == BacnetAddressTypes.Ethernet;
		bool usesIpv6 = addressType == BacnetAddressTypes.IPV6;

		SetVisible(_networkNumberLabel, _networkNumberInput, usesNetwork);
		SetVisible(_ipAddressLabel, _ipAddressTextBox, usesIp);
		SetVisible(_portLabel, _portInput, usesPort);
		SetVisible(_mstpMacLabel, _mstpMacInput, usesMstpMac);
		SetVisible(_ethernetMacLabel, _ethernetMacTextBox, usesEthernet);
		SetVisible(_ipv6AddressLabel, _ipv6AddressTextBox, usesIpv6);
	}

	private static void SetVisible(Control label, Control editor, bool visible)
	{
		label.Visible = visible;
		editor.Visible = visible;
	}

	private BacnetAddressTypes SelectedAddressType
	{
		get
		{
			// With nothing selected this returns None, which is the Direct IP entry.
			return _addressTypeComboBox.SelectedItem is AddressTypeOption option
				? option.Type
				: BacnetAddressTypes.None;
		}
	}

	private void LoadAddressTypes()
	{
		AddressTypeOption[] options =
		[
			new(BacnetAddressTypes.None, "Direct IP"),
			new(BacnetAddressTypes.IP, "BACnet/IP"),
			new(BacnetAddressTypes.MSTP, "MS/TP"),
			new(BacnetAddressTypes.Ethernet, "Ethernet"),
			new(BacnetAddressTypes.IPV6, "IPv6"),
			new(BacnetAddressTypes.PTP, "PTP")
		];

		_addressTypeComboBox.Items.AddRange(options.Cast<object>().ToArray());
	}

	private void SelectAddressType(BacnetAddressTypes addressType)
	{
		foreach (object item in _addressTypeComboBox.Items)
		{
			if (item is AddressTypeOption option && option.Type == addressType)
			{
				_addressTypeComboBox.SelectedItem = item;
				return;
			}
		}

		// A type with no matching option falls back to the first entry, Direct IP.
		_addressTypeComboBox.SelectedIndex = 0;
	}

	private void _addressTypeComboBox_SelectedIndexChanged(object? sender, EventArgs e)
	{
		UpdateVisibleFields();
	}

	private void _okButton_Click(object? sender, EventArgs e)
	{
		if (!TryApplyAddress())
		{
			// The OK button's DialogResult would close the form; None cancels that close so the
			// user can correct the input.
			DialogResult = DialogResult.None;
		}
	}

	private bool TryApplyAddress()
	{
		BacnetAddressTypes addressType = SelectedAddressType;
		Address.AddressType = addressType;
		// Direct IP always stores network 0, ignoring the hidden network number field.
		Address.NetworkNumber = addressType == BacnetAddressTypes.None ? 0 : (int)_networkNumberInput.Value;

		switch (addressType)
		{
			case BacnetAddressTypes.None:
				return ApplyManualIpAddress();
			case BacnetAddressTypes.IP:
				return ApplyIpAddress();
			case BacnetAddressTypes.MSTP:
				Address.Address = [(byte)_mstpMacInput.Value];
				Address.IPAddress = null;
				Address.ClearRoutedSource();
				return true;
			case BacnetAddressTypes.Ethernet:
				return ApplyEthernetAddress();
			case BacnetAddressTypes.IPV6:
				return ApplyIpv6Address();
			case BacnetAddressTypes.PTP:
				Address.Address = [];
				Address.IPAddress = null;
				Address.ClearRoutedSource();
				return true;
			default:
				Address.IPAddress = null;
				return true;
		}
	}

	private bool ApplyManualIpAddress()
	{
		string ipAddress = _ipAddressTextBox.Text.Trim();
		if (!ValidateIPv4(ipAddress, "IP address", out _))
		{
			return false;
		}

		// Direct IP keeps the text form in IPAddress and clears the byte address and VMac, unlike
		// BACnet/IP, which does the reverse.
		Address.IPAddress = ipAddress;
		Address.Port = (int)_portInput.Value;
		Address.Address = null;
		Address.VMac = null;
		Address.ClearRoutedSource();
		return true;
	}

	private bool ApplyIpAddress()
	{
		if (!ValidateIPv4(_ipAddressTextBox.Text.Trim(), "IP address", out IPAddress? ipAddress))
		{
			return false;
		}

		Address.Address = BuildIpAddressBytes(ipAddress!, (int)_portInput.Value);
		Address.IPAddress = null;
		Address.Port = (int)_portInput.Value;
		Address.ClearRoutedSource();
		return true;
	}

	private bool ApplyEthernetAddress()
	{
		if (!TryParseMacAddress(_ethernetMacTextBox.Text.Trim(), out byte[] bytes))
		{
			ShowValidationMessage("Ethernet MAC must contain 6 bytes.");
			return false;
		}

		Address.Address = bytes;
		Address.IPAddress = null;
		Address.ClearRoutedSource();
		return true;
	}

	private bool ApplyIpv6Address()
	{
		if (!IPAddress.TryParse(_ipv6AddressTextBox.Text.Trim(), out IPAddress? ipAddress) ||
			ipAddress.AddressFamily != AddressFamily.InterNetworkV6)
		{
			ShowValidationMessage("IPv6 address is not valid.");
			return false;
		}

		Address.Address = BuildIpAddressBytes(ipAddress, (int)_portInput.Value);
		Address.IPAddress = null;
		Address.Port = (int)_portInput.Value;
		Address.ClearRoutedSource();
		return true;
	}

	private static bool ValidateIPv4(string text, string fieldName, out IPAddress? ip)
	{
		if (IPAddress.TryParse(text, out IPAddress? parsedIp) &&
			parsedIp?.AddressFamily == AddressFamily.InterNetwork)
		{
			ip = parsedIp;
			return true;
		}

		// On failure ip is IPAddress.None; callers only use it after a true result.
		ip = IPAddress.None;
		ShowValidationMessage(fieldName + " is not valid.");
		return false;
	}

	private static byte[] BuildIpAddressBytes(IPAddress ip, int port)
	{
		byte[] bytes = ip.GetAddressBytes();
		// On a little-endian host, reversing puts the port in network byte order. For example,
		// 47808 becomes BA C0, so an IPv4 address yields six bytes and an IPv6 address yields
		// eighteen.
		byte[] portBytes = BitConverter.GetBytes((ushort)port);
		Array.Reverse(portBytes);

		Array.Resize(ref bytes, bytes.Length + portBytes.Length);
		Array.Copy(portBytes, 0, bytes, bytes.Length - portBytes.Length, portBytes.Length);
		return bytes;
	}

	private static bool TryGetIPv4Address(byte[]? bytes, out IPAddress? ip, out int port)
	{
		ip = IPAddress.None;
		port = DefaultBacnetPort;
		// IPv4 decoding accepts six or more bytes and reads only the first six, while the IPv6
		// decoder requires exactly eighteen.
		if (bytes == null || bytes.Length < 6)
		{
			return false;
		}

		ip = new IPAddress(bytes.Take(4).ToArray());
		// The port is read big-endian, matching BuildIpAddressBytes: BA C0 gives 0xBA << 8 | 0xC0
		// = 47808.
		port = (bytes[4] << 8) | bytes[5];
		return true;
	}

	private static bool TryGetIPv6Address(byte[]? bytes, out IPAddress? ip, out int port)
	{
		ip = IPAddress.IPv6None;
		port = DefaultBacnetPort;
		if (bytes == null || bytes.Length != 18)
		{
			return false;
		}

		ip = new IPAddress(bytes.Take(16).ToArray());
		port = (bytes[16] << 8) | bytes[17];
		return true;
	}

	private static string GetRoutedSourceText(BACnetAddress? address)
	{
		if (address?.RoutedSourceAddress == null || address.RoutedSourceAddress.Length == 0)
		{
			return "";
		}

		// Routed bytes are joined as decimal values, so [10, 0] shows as "10 0". The box is
		// read-only and its text is never parsed back.
		return $"{address.RoutedSourceAddressType}, network {address.RoutedSourceNetworkNumber}: {string.Join(" ", address.RoutedSourceAddress)}";
	}

	private static string FormatMacAddress(byte[] bytes)
	{
		return string.Join("-", bytes.Select(x => x.ToString("X2")));
	}

	private static bool TryParseMacAddress(string text, out byte[] bytes)
	{
		bytes = [];
		// Colon, dash and space separators are all accepted. For example, "00:1A-2B 3C4D5E"
		// normalizes to twelve hex digits and parses to six bytes.
		string normalized = text.Replace(":", "").Replace("-", "").Replace(" ", "");
		if (normalized.Length != 12)
		{
			return false;
		}

		bytes = new byte[6];
		for (int i = 0; i < bytes.Length; i++)
		{
			if (!byte.TryParse(normalized.AsSpan(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null,
				out bytes[i]))
			{
				// Any non-hex pair leaves bytes empty instead of partly filled.
				bytes = [];
				return false;
			}
		}

		return true;
	}

	private static decimal Clamp(int value, NumericUpDown input)
	{
		// The limits are cast to int, so a value such as -5 on the port input becomes the minimum,
		// 1.
		return Math.Min(Math.Max(value, (int)input.Minimum), (int)input.Maximum);
	}

	private static void ShowValidationMessage(string message)
	{
		MessageBox.Show(message, "BACnet Address", MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	private sealed class AddressTypeOption
	{
		public AddressTypeOption(BacnetAddressTypes type, string displayName)
		{
			Type = type;
			_displayName = displayName;
		}

		public BacnetAddressTypes Type { get; }

		private readonly string _displayName;

		/// <summary>
		/// The combo box shows this text for each item, while SelectedAddressType reads Type.
		/// </summary>
		public override string ToString()
		{
			return _displayName;
		}
	}
}
