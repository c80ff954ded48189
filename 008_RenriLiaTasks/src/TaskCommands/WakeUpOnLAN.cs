/*
 * Sends a Wake-on-LAN packet to the configured MAC address when the task command runs, then
 * returns Continue. The Description setting is used only in ToString, to name the target machine.
 */
using BOSCommon.Drivers.Helpers;
using BOSCommon.Object.Attributes;
using RenriLia.Tasks.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.TaskCommands
{
	/// <summary>
	/// Sends WakeUpOnLan packet.
	/// </summary>
	[Serializable]
	public class WakeUpOnLAN : TaskCommandBase
	{
		#region String fields

		/// <summary>
		/// Both strings default to empty in the parameterless constructor; _macAddressDescription
		/// is the field behind Description.
		/// </summary>
		private string _macAddress;
		private string _macAddressDescription;

		#endregion

		#region Constructors

		public WakeUpOnLAN() : base()
		{
			MACAddress = "";
			Description = "";
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public WakeUpOnLAN(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		#endregion

		#region Overrides

		public override string ToString()
		{
			return "WakeUpOnLAN:" + MACAddress + " (" + Description + ")";
		}

		public override string ConfigEditorType
		{
			get
			{
				return "Tasks.Config.TaskCommandEditors.TaskCommandForm";
			}
		}

		#endregion

		#region Public getters and setters

		/// <summary>
		/// The expected form, six bytes separated by colons, is shown to the user through this
		/// setting's description.
		/// </summary>
		[SettingInfo(DisplayName = "MAC Address", Description = "MAC address of the computer you want to wake up. MAC Address must contain 6 bytes separated by colon (i.e. 00:00:00:00:00:00).")]
		public string MACAddress
		{
			get
			{
				return _macAddress;
			}
			set
			{
				_macAddress = value;
				OnPropertyChanged("MACAddress");
			}
		}

		[SettingInfo(DisplayName = "Description", Description = "Descriptive name of the computer.")]
		public string Description
		{
			get
			{
				return _macAddressDescription;
			}
			set
			{
				_macAddressDescription = value;
				OnPropertyChanged("Description");
			}
		}

		#endregion

		/// <summary>
		/// Executes task and sends the wake up packet.
		/// </summary>
		/// <returns></returns>
		public override ExecuteResult Execute()
		{
			// The address text is passed as entered, together with the host.
			WakeUpOnLan.WakeUp(Host, this.MACAddress);

			return ExecuteResult.Continue;
		}
	}
}
