namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Content control request that sets daily screen time.
    /// </summary>
    public class SetScreenDailyTimeCommand
    {
        /// <summary>
        /// The value is in seconds, so 7200 is two hours; zero is not rejected.
        /// </summary>
        public SetScreenDailyTimeCommand(uint screenTime)
        {
            ScreenTime = screenTime;
        }

        /// <summary>
        /// Gets or sets the amount of screen time remaining in seconds.
        /// </summary>
        public uint ScreenTime { get; set; }
    }
}
