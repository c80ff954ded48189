/*
 * Carries the ApplicationStruct of the application to stop; the constructor assigns it, and it
 * stays writable later.
 */
using RenriLia.Matter.Models.Structs.ApplicationLauncher;

namespace RenriLia.Matter.Models.Commands.ApplicationLauncher.Request
{
    public class StopAppCommand
    {
        public StopAppCommand(ApplicationStruct application)
        {
            Application = application;
        }

        public ApplicationStruct Application { get; set; }
    }
}
