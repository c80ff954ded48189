/*
 * Carries the TCVersion and TCUserResponse values of an acknowledgement request as two unsigned
 * 16-bit numbers set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Request
{
	public class SetTCAcknowledgementsCommand
	{
		public SetTCAcknowledgementsCommand(ushort tcVersion, ushort tcUserResponse)
		{
			TCVersion = tcVersion;
			TCUserResponse = tcUserResponse;
		}

		public ushort TCVersion { get; set; }
		public ushort TCUserResponse { get; set; }
	}
}
