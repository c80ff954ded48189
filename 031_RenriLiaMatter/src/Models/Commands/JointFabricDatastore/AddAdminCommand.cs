/*
 * Wraps one administrator information entry for an add-admin request, passed in through the
 * primary constructor.
 */
using RenriLia.Matter.Models.Structs.JointFabricDatastore;

namespace RenriLia.Matter.Models.Commands.JointFabricDatastore
{
	public class AddAdminCommand(DatastoreAdministratorInformationEntry administratorInformationEntry)
	{
		public DatastoreAdministratorInformationEntry AdministratorInformationEntry { get; set; } = administratorInformationEntry;
	}
}
