/*
 * Wraps one TimeWindowStruct that describes a content time window to set; the constructor stores
 * it exactly as passed.
 */
using RenriLia.Matter.Models.Structs.ContentControl;


namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    public class SetBlockContentTimeWindowCommand
    {
        public SetBlockContentTimeWindowCommand(TimeWindowStruct timeWindow)
        {
            TimeWindow = timeWindow;
        }

        public TimeWindowStruct TimeWindow { get; set; }
    }
}
