/*
 * Pairs an ApplicationStruct naming the app to launch with a data string.
 */
using RenriLia.Matter.Models.Structs.ApplicationLauncher;

namespace RenriLia.Matter.Models.Commands.ApplicationLauncher.Request
{
    public class LaunchAppCommand
    {
        public LaunchAppCommand(ApplicationStruct application, string data)
        {
            Application = application;
            Data = data;
        }

        public ApplicationStruct Application { get; set; }
        /// <summary>
        /// Declared nullable, so Data may be set to null after construction.
        /// </summary>
        public string? Data { get; set; }
    }
}
