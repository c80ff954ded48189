/*
 * Holds one ICACSR string; the this. prefix in the constructor keeps the parameter from being
 * assigned to itself.
 */
namespace RenriLia.Matter.Models.Commands.JointFabricPKI.Request
{
	public class ICACSRRequestCommand
	{
		public ICACSRRequestCommand(string ICACSR)
		{
			this.ICACSR = ICACSR;
		}

		public string ICACSR { get; set; }
	}
}
