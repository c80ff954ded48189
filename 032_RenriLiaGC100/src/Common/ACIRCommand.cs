/*
 * A serializable record pairing a temperature and an ACMode with an IR code, written and read by
 * name through ISerializable.
 */
using System.Runtime.Serialization;
using System;


namespace RenriLia.GC100.Common
{
	[Serializable]
	public class ACIRCommand : ISerializable
	{
		public ACIRCommand(int temperature, ACMode mode, string code)
		{
			Temperature = temperature;
			Mode = mode;
			Code = code;
		}

		public ACIRCommand()
		{
		}


		public ACIRCommand(SerializationInfo info, StreamingContext ctxt)
		{
			// Values are read in order. If one read fails, the error is swallowed: fields read
			// earlier keep their values and the rest keep their defaults.
			try
			{
				Temperature = (int)info.GetValue("Temperature", typeof(int));
				Mode = (ACMode)info.GetValue("Mode", typeof(ACMode));
				Code = (string)info.GetValue("Code", typeof(string));
			}
			catch (Exception)
			{
			}

        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("Temperature", Temperature);
			info.AddValue("Mode", Mode);
			info.AddValue("Code", Code);
		}

		public override string ToString()
		{
			// Produces mode, temperature and code joined by ", ".
			return (Mode.ToString() + ", " + Temperature.ToString() + ", " + Code);
		}

		public int Temperature
		{
			get;
			set;
		}

		public ACMode Mode
		{
			get;
			set;
		}

		public string Code
		{
			get;
			set;
		}
	}
}
