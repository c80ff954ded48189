/*
 * Holds a test event trigger request: the key string and a 64-bit trigger code, both set by the
 * constructor.
 */
namespace RenriLia.Matter.Models.Commands.GeneralDiagnostics.Request
{
	public class TestEventTriggerCommand
	{
		public TestEventTriggerCommand(string enableKey, ulong eventTrigger)
		{
			EnableKey = enableKey;
			EventTrigger = eventTrigger;
		}

		public string EnableKey { get; set; }
		public ulong EventTrigger { get; set; }
	}
}
