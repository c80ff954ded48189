using RenriLia.Matter.Models.Structs.ContentControl;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Represents a command to add applications to the block list.
    /// </summary>
    public class AddBlockApplicationsCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddBlockApplicationsCommand"/> class.
        /// </summary>
        /// <param name="applications">The list of application information structures to be added to the block list.</param>
        public AddBlockApplicationsCommand(List<AppInfoStruct> applications)
        {
            // The list reference is kept, not copied, so later changes the caller makes to it
            // reach this command. Null and empty lists are not rejected. Duplicate entries are not
            // removed.
            Applications = applications;
        }

        /// <summary>
        /// Gets or sets the list of application information structures to be added to the block list.
        /// </summary>
        public List<AppInfoStruct> Applications { get; set; }
    }
}
