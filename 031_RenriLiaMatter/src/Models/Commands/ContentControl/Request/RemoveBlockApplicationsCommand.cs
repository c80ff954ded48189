using RenriLia.Matter.Models.Structs.ContentControl;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Represents a command to remove blocked applications.
    /// </summary>
    public class RemoveBlockApplicationsCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveBlockApplicationsCommand"/> class.
        /// </summary>
        /// <param name="applications">List of application information structs to remove from blocked applications.</param>
        public RemoveBlockApplicationsCommand(List<AppInfoStruct> applications)
        {
            // The list reference is kept, not copied, so later changes the caller makes to it
            // reach this command. Null and empty lists are not rejected. Duplicate entries are not
            // removed.
            Applications = applications;
        }

        /// <summary>
        /// Gets or sets the list of application information structs to remove from blocked applications.
        /// </summary>
        public List<AppInfoStruct> Applications { get; set; }
    }
}
