/*
 * Declares the PercentBarType enumeration with two values: Falling and Rising.
 */
namespace TelvaZo.Controls
{
    public enum PercentBarType
    {
        Falling,
        Rising
    }
}
