/*
 * Gradient, bar and slider options; LinearSlider and RoundSlider alias Linear (0) and Round (1).
 */
namespace TelvaZo.Common.Enums
{
    public enum GradientType
    {
        None = 0,
        TwoColor = 1,
        ThreeColor = 2,
    }

    public enum BarType
    {
        Falling = 0,
        Rising = 1,
    } 
    public enum SliderSetterType
    {
        Linear = 0,
        Round = 1,
        LinearSlider = Linear,
        RoundSlider = Round
    }  
}
