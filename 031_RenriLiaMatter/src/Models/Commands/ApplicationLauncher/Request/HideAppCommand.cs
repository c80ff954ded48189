/*
 * Identifies the application to hide with an ApplicationStruct, stored exactly as passed to the
 * constructor.
 */
using RenriLia.Matter.Models.Structs.ApplicationLauncher;

namespace RenriLia.Matter.Models.Commands.ApplicationLauncher.Request
{
    public class HideAppCommand
    {
        public HideAppCommand(ApplicationStruct application)
        {
            Application = application;
        }

        public ApplicationStruct Application { get; set; }
    }
}
