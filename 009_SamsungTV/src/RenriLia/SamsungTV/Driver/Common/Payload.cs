/*
 * JSON shape of a WebSocket remote-control message: a method name that defaults to
 * ms.remote.control, plus a params object carrying the command, its key data, an option flag and
 * the remote type. Each value is serialized under the name given in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace RenriLia.SamsungTV.Driver.Common;

public class Payload
{
	public Payload(Parameter parameter)
	{
		Params = parameter;
	}

	[JsonProperty(PropertyName = "params")] public Parameter Params;
	
	[JsonProperty(PropertyName = "method")]
	public string Method = "ms.remote.control";

	public class Parameter
	{
		public Parameter(string cmd, string key, bool option, string typeOfRemote)
		{
			Cmd = cmd;
			DataOfCmd = key;
			Option = option;
			TypeOfRemote = typeOfRemote;
		}
		
		[JsonProperty(PropertyName = "TypeOfRemote")]
		public string TypeOfRemote { get; set; }
		[JsonProperty(PropertyName = "Option")]
		public bool Option { get; set; }
		[JsonProperty(PropertyName = "DataOfCmd")]
		public string DataOfCmd { get; set; }
		[JsonProperty(PropertyName = "Cmd")]
		public string Cmd { get; set; }
	}
}
