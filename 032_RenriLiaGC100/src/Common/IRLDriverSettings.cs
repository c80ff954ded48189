/*
 * Holds connection settings for an IR learning device: the connection type, a local serial port,
 * the IP address and port of a GC-100 that bridges serial, the IP address of an iTach Flex, and a
 * hidden delay. Both constructors run Initialize first, so defaults are in place before
 * deserialization overrides them by name.
 */
using System.ComponentModel;
using System;
using System.Runtime.Serialization;

namespace RenriLia.GC100.Common
{
	[Serializable]
	public class IRLDriverSettings : ISerializable
	{
		private void Initialize()
		{
			Connection = IRDriverConnectionType.SerialOnServer;
			COMPort = "COM1";
			IPAddress = "";
			IPAddressFlex = "";
			// Default port 4999, which the Port description pairs with COM1.
			Port = 4999;
			Delay = 3;
		}

		public IRLDriverSettings()
		{
			Initialize();
		}

		public IRLDriverSettings(SerializationInfo info, StreamingContext ctxt)
		{
			Initialize();
			// Entries are read in order. A missing entry throws, the error is caught, and that
			// field and every later one keep their Initialize defaults. Because IPAddressFlex is
			// read last, data without it still restores the other five values.
			try
			{
				Connection = (IRDriverConnectionType)info.GetValue("Connection", typeof(IRDriverConnectionType));
				COMPort = (string)info.GetValue("COMPort", typeof(string));
				IPAddress = (string)info.GetValue("IPAddress", typeof(string));
				Port = (int)info.GetValue("Port", typeof(int));
				Delay = (int)info.GetValue("Delay", typeof(int));
				IPAddressFlex = (string)info.GetValue("IPAddressFlex", typeof(string));
			}
			catch (Exception)
			{
			}

		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Connection", Connection);
			info.AddValue("COMPort", COMPort);
			info.AddValue("IPAddress", IPAddress);
			info.AddValue("Port", Port);
			info.AddValue("Delay", Delay);
			info.AddValue("IPAddressFlex", IPAddressFlex);
		}



		[Category("Connection Type")]
		[Description("Choose Serial or IP (over GC100 serial port) connection to GC-IRL device or learning through iTach Flex.")]
		public IRDriverConnectionType Connection
		{
			get;
			set;
		}


		[Category("IRL Serial")]
		[Description("Serial port (on local machine) connected to GC-IRL device.")]
		public string COMPort
		{
			get;
			set;
		}


		[Category("IRL Serial Over IP")]
		[Description("IP address of GC-100 adapter with GC-IRL device connected to a COM port.")]
		public string IPAddress
		{
			get;
			set;
		}

		[Category("IRL Serial Over IP")]
		[Description("Port number. Select 4999 for COM1 and 5000 for COM2.")]
		public int Port
		{
			get;
			set;
		}


		[Category("iTach Flex")]
		[Description("IP address of iTach Flex device.")]
		public string IPAddressFlex
		{
			get;
			set;
		}



		/// <summary>
		/// Hidden from property browsing by Browsable(false), but still serialized by
		/// GetObjectData.
		/// </summary>
		[Browsable(false)]
		public int Delay
		{
			get;
			set;
		}
	}
}
