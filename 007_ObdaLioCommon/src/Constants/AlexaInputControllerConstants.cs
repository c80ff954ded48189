/*
 * Directive and property names for selecting an input.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaInputControllerConstants
    {
        public const string SelectInput = "SelectInput";
        public const string Input = "input";
    }
}
