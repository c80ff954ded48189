/*
 * Three start options, False, Program and URL, numbered 0 to 2.
 */
namespace TelvaZo.Controls
{
    public enum AndroidProgStartEnable
    {
        False,
        Program,
        URL,
    }
}
