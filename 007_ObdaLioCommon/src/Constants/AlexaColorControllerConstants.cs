/*
 * Property name and directive name for setting a color.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaColorControllerConstants
    {
        public const string Color = "color";
        public const string SetColor = "SetColor";
    }
}
