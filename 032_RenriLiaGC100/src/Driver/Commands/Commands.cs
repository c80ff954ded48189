/*
 * Builds the ASCII command lines sent to the parent device, with one GCQueueItem subclass per
 * command. Each constructor stores its arguments and then fills Data from GetBytes. Data therefore
 * reflects the values at construction, and later property changes do not update it. Numbers are
 * written with the invariant culture, module and relay pairs appear as module:relay, and each line
 * ends with a carriage return (13). SendCode also carries a state object and an ISendCodeAck
 * caller for its acknowledgement.
 */
using System;
using System.Text;
using System.Timers;

using RenriLia.GC100.Driver.Common;
using System.Globalization;

namespace RenriLia.GC100.Driver.Commands
{
    #region getDevices and getModule
    public class GetDevices : GCQueueItem
    {
        #region Constants
        const byte CarriageReturn = 13;
        #endregion

        public override string ToString()
        {
            return "GetDevices";
        }

        public GetDevices()
        {
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            // Fixed at 11 bytes: the ten letters of getdevices and the CR.
            byte[] b = new byte[11];

            b[0] = (byte)'g';
            b[1] = (byte)'e';
            b[2] = (byte)'t';
            b[3] = (byte)'d';
            b[4] = (byte)'e';
            b[5] = (byte)'v';
            b[6] = (byte)'i';
            b[7] = (byte)'c';
            b[8] = (byte)'e';
            b[9] = (byte)'s';
            b[10] = CarriageReturn;
          
            return b;
        }
    }
    #endregion

    #region getVersion
    public class GetVersion : GCQueueItem
    {
        #region Constants
        const byte CarriageReturn = 13;
        #endregion
        #region  Properties
        public int Module
        {
            get;
            set;
        }
        #endregion
        public override string ToString()
        {
            return "GetVersion"; 
        }

        public GetVersion( int module )
        {
            Module = module;
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            string module = Module.ToString(CultureInfo.InvariantCulture);
            // The ten letters, the comma and the CR make 12; e.g. module 3 gives getversion,3 plus
            // CR, 13 bytes.
            byte[] b = new byte[12 + module.Length];

            b[0] = (byte)'g';
            b[1] = (byte)'e';
            b[2] = (byte)'t';
            b[3] = (byte)'v';
            b[4] = (byte)'e';
            b[5] = (byte)'r';
            b[6] = (byte)'s';
            b[7] = (byte)'i';
            b[8] = (byte)'o';
            b[9] = (byte)'n';
            b[10] = (byte)',';
            int i = 0;
            int j = 11;
            while (i < module.Length)
            {
                b[j] = (byte)module[i];
                i++;
                j++;
            }
            b[j] = CarriageReturn;
            return b;
        }
    }
    #endregion

    #region setTimeout
    public class SetTimeout : GCQueueItem
    {
        readonly int mTime;

        public SetTimeout(int time)
        {
            mTime = time;
            Data = GetBytes();
        }

        public override string ToString()
        {
            return "SetTimeout";
        }

        public byte[] GetBytes()
        {
            // Maps 0 to 3 onto e1 to e4, and any other value keeps the e1 default; e.g. time 2
            // sends e3 followed by CR.
            string time = "e1\r";
            if (mTime == 0)
                time = "e1\r";
            if (mTime == 1)
                time = "e2\r";
            if (mTime == 2)
                time = "e3\r";
            if (mTime == 3)
                time = "e4\r";
            return Encoding.ASCII.GetBytes(time);
        }
    }
    #endregion

    #region setState
    public class SetState : GCQueueItem
    {
        #region Constants
        const byte CarriageReturn = 13;
        #endregion

        #region  Properties
        public bool Value
        {
            get;
            set;
        }

        public object StateObject
        {
            get;
            set;
        }

        public RenriLia.GC100.Common.GCDeviceBase CallingObject
        {
            get;
            set;
        }

        public ConnectorAddress ConnectorAddress
        {
            get;
            set;
        }
        #endregion
        public override string ToString()
        {
            return "SetState: " + this.Value.ToString();
        }

        public SetState(ConnectorAddress ca, bool value, object stateObject)
        {
            ConnectorAddress = ca;
            Value = value;
            StateObject = stateObject;
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            string module = ConnectorAddress.ModuleAddress.ToString(CultureInfo.InvariantCulture);
            string relay = ConnectorAddress.RelayNumber.ToString(CultureInfo.InvariantCulture);

            // 13 counts the eight letters, the comma, the colon, the second comma, the 0 or 1
            // digit and the CR; e.g. address 2:3 with true gives setstate,2:3,1 plus CR, 15 bytes.
            byte[] b = new byte[13 + module.Length + relay.Length];

            b[0] = (byte)'s';
            b[1] = (byte)'e';
            b[2] = (byte)'t';
            b[3] = (byte)'s';
            b[4] = (byte)'t';
            b[5] = (byte)'a';
            b[6] = (byte)'t';
            b[7] = (byte)'e';
            b[8] = (byte)',';
            int i = 0;
            int j = 9;
            while (i < module.Length)
            {
                b[j] = (byte)module[i];
                i++;
                j++;
            }
            b[j] = (byte)':';
            j++;
            i = 0;
            while (i < relay.Length)
            {
                b[j] = (byte)relay[i];
                i++;
                j++;
            }
            b[j] = (byte)',';
            j++;
            if (Value == false)
                b[j] = (byte)'0';
            else
                b[j] = (byte)'1';
            j++;
            b[j] = CarriageReturn;
            return b;
        }
    }
    #endregion

    #region getState
    public class GetState : GCQueueItem
    {
        #region Constants
        const byte CarriageReturn = 13;
        #endregion

        #region  Properties
        public bool Value
        {
            get;
            set;
        }

        public object StateObject
        {
            get;
            set;
        }

        public RenriLia.GC100.Common.GCDeviceBase CallingObject
        {
            get;
            set;
        }

        public ConnectorAddress ConnectorAddress
        {
            get;
            set;
        }
        #endregion
        public override string ToString()
        {
            return "GetState: " + this.Value.ToString();
        }

        public GetState(ConnectorAddress ca, object stateObject)
        {
            ConnectorAddress = ca;
            StateObject = stateObject;
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            string module = ConnectorAddress.ModuleAddress.ToString(CultureInfo.InvariantCulture);
            string relay = ConnectorAddress.RelayNumber.ToString(CultureInfo.InvariantCulture);

            // 11 counts the eight letters, the comma, the colon and the CR; e.g. 1:2 gives
            // getstate,1:2 plus CR, 13 bytes.
            byte[] b = new byte[11 + module.Length + relay.Length];

            b[0] = (byte)'g';
            b[1] = (byte)'e';
            b[2] = (byte)'t';
            b[3] = (byte)'s';
            b[4] = (byte)'t';
            b[5] = (byte)'a';
            b[6] = (byte)'t';
            b[7] = (byte)'e';
            b[8] = (byte)',';
            int i = 0;
            int j = 9;
            while (i < module.Length)
            {
                b[j] = (byte)module[i];
                i++;
                j++;
            }
            b[j] = (byte)':';
            j++;
            i = 0;
            while (i < relay.Length)
            {
                b[j] = (byte)relay[i];
                i++;
                j++;
            }
            b[j] = CarriageReturn;
          
            return b;
        }
    }
    #endregion

    #region stopIR
    public class StopIR : GCQueueItem
    {
        #region Constants
        const byte CarriageReturn = 13;
        #endregion

        #region  Properties
        public ConnectorAddress ConnectorAddress
        {
            get;
            set;
        }
        #endregion
        public override string ToString()
        {
            return "StopIR";
        }

        public StopIR(ConnectorAddress ca)
        {
            ConnectorAddress = ca;
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            string module = ConnectorAddress.ModuleAddress.ToString(CultureInfo.InvariantCulture);
            string relay = ConnectorAddress.RelayNumber.ToString(CultureInfo.InvariantCulture);

            // 9 counts the six letters of stopir, the comma, the colon and the CR.
            byte[] b = new byte[9 + module.Length + relay.Length];

            b[0] = (byte)'s';
            b[1] = (byte)'t';
            b[2] = (byte)'o';
            b[3] = (byte)'p';
            b[4] = (byte)'i';
            b[5] = (byte)'r';
            b[6] = (byte)',';
            int i = 0;
            int j = 7;
            while (i < module.Length)
            {
                b[j] = (byte)module[i];
                i++;
                j++;
            }
            b[j] = (byte)':';
            j++;
            i = 0;
            while (i < relay.Length)
            {
                b[j] = (byte)relay[i];
                i++;
                j++;
            }
            b[j] = CarriageReturn;
            
            return b;
        }
    }
    #endregion

    #region sendCode
    public class SendCode : GCQueueItem
    {
        #region Properties
        public string Code
        {
            set;
            get;
        }

        /// <summary>
        /// Object kept with the command for the acknowledgement; ACDevice puts an ACStateFeedBack
        /// here and casts it back in AckReceived.
        /// </summary>
        public object StateAfterComplete
        {
            set;
            get;
        }

        public ISendCodeAck CallingObject
        {
            get;
            set;
        }

        public ConnectorAddress ConnectorAddress
        {
            get;
            set;
        }

        #endregion Properties

        public override string ToString()
        {
            return "SendCode: " + Code; 
        }
        public SendCode(ConnectorAddress ca, string code, ISendCodeAck callingObject, object stateAfterComplete )
        {
            ConnectorAddress = ca;
            Code = code;
            CallingObject = callingObject;
            StateAfterComplete = stateAfterComplete;
            Data = GetBytes();
        }

        public byte[] GetBytes()
        {
            // A code containing a comma is taken as a ready parameter list and wrapped by
            // GetGC100IR; any other code is parsed by CCFCommand and laid out by GetCCFIR. Code
            // must not be null, since Contains is called on it.
            if (Code.Contains(","))
                return GetGC100IR(ConnectorAddress, Code);
            
            return GetCCFIR(ConnectorAddress, new CCFCommand(Code));
        }

		public byte[] GetCCFIR(ConnectorAddress address, CCFCommand command)
		{
			string module = address.ModuleAddress.ToString(CultureInfo.InvariantCulture);
			string relay = address.RelayNumber.ToString(CultureInfo.InvariantCulture);
			string commandId = command.Identifier.ToString(CultureInfo.InvariantCulture);
			string frequency = command.FrequencyInHertz.ToString(CultureInfo.InvariantCulture);
			string numberOfTimesToSend = command.NumberOfTimesToSend.ToString(CultureInfo.InvariantCulture);
			string offset = command.Offset.ToString(CultureInfo.InvariantCulture);

			// 14 counts the seven bytes of sendir and its comma, the colon, five more commas and
			// the CR; the on/off values take the byte count returned by
			// CalculateNumberOfBytesInTransitions.
			byte[] b = new byte[14 + module.Length + relay.Length + commandId.Length + frequency.Length + numberOfTimesToSend.Length + 
				offset.Length + command.CalculateNumberOfBytesInTransitions()];

			//HEADER
			b[0] = (byte)'s';
			b[1] = (byte)'e';
			b[2] = (byte)'n';
			b[3] = (byte)'d';
			b[4] = (byte)'i';
			b[5] = (byte)'r';
			b[6] = (byte)',';

			int j = 7;
            int i = 0;
			while (i < module.Length)
			{
				b[j] = (byte)module[i];
				i++;
				j++;
			}
			b[j] = (byte)':';
			j++;
			i = 0;
			while (i < relay.Length)
			{
				b[j] = (byte)relay[i];
				i++;
				j++;
			}
			b[j] = (byte)',';
			j++;

			//IR ID
			i = 0;
			while (i < commandId.Length)
			{
				b[j] = (byte)commandId[i];
				i++;
				j++;
			}
			b[j] = (byte)',';
			j++;

			//FREQUENCY
			i = 0;
			while (i < frequency.Length)
			{
				b[j] = (byte)frequency[i];
				i++;
				j++;
			}
			b[j] = (byte)',';
			j++;

			//NUMBER OF TIMES TO SEND
			i = 0;
			while (i < numberOfTimesToSend.Length)
			{
				b[j] = (byte)numberOfTimesToSend[i];
				i++;
				j++;
			}
			b[j] = (byte)',';
			j++;

			//OFFSET
			i = 0;
			while (i < offset.Length)
			{
				b[j] = (byte)offset[i];
				i++;
				j++;
			}
			b[j] = (byte)',';
			j++;

			//LOOP RANGE
            int k = 0;
            // Each transition writes on, comma, off, comma; e.g. the pairs (10,20) and (30,40)
            // append 10,20,30,40 with a trailing comma.
            for (; k < command.Transitions.Count; k++)
			{
				string onTicks = ((Transition)command.Transitions[k]).On.ToString(CultureInfo.InvariantCulture);
				i = 0;
				while (i < onTicks.Length)
				{
					b[j] = (byte)onTicks[i];
					i++;
					j++;
				}
				b[j] = (byte)',';
				j++;

				string offTicks = ((Transition)command.Transitions[k]).Off.ToString(CultureInfo.InvariantCulture);
				i = 0;
				while (i < offTicks.Length)
				{
					b[j] = (byte)offTicks[i];
					i++;
					j++;
				}
				b[j] = (byte)',';
				j++;
			}

			// Steps back over the trailing comma so that the CR replaces it; with no transitions,
			// the CR follows the offset's comma instead.
			if (k > 0)	// Did loop at least once
				j--;

			b[j] = 0x0D;

			return b;
		}

		public byte[] GetGC100IR(ConnectorAddress address, string gc100output)
		{
			string module = address.ModuleAddress.ToString(CultureInfo.InvariantCulture);
			string relay = address.RelayNumber.ToString(CultureInfo.InvariantCulture);

			// The ID field is fixed at 1; e.g. module 4, relay 1 and a code starting with 38000
			// give sendir,4:1,1,38000... plus CR.
			string relayCmd = "sendir," + module + ":" + relay + ",1," + gc100output + '\r';

			// ASCIIEncoding writes any non-ASCII character in the code as a question mark.
			ASCIIEncoding mEncoder = new ASCIIEncoding();
			return mEncoder.GetBytes(relayCmd);
		}
    }
	#endregion
}
