/*
 * Receives a time snapshot reply. PosixTimeMs is nullable and stays null when the JSON leaves it
 * out.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.GeneralDiagnostics.Response
{
	public class TimeSnapshotResponseCommand
	{
		[JsonProperty("systemTimeMs")]
		public ulong SystemTimeMs { get; set; }
		[JsonProperty("posixTimeMs")]
		public ulong? PosixTimeMs { get; set; }
	}
}
