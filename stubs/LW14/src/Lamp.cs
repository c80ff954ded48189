// Stand-in for: one DALI lamp (control gear) on the LW14's bus; its state is changed by the frames it is sent.
namespace LW14.StandIn
{
    /// <summary>Arc power level (0 off, 1-254), its limits and group membership (bit n is group n).</summary>
    public sealed class Lamp
    {
        public byte Level { get; set; }
        public byte MinLevel { get; set; } = 1;
        public byte MaxLevel { get; set; } = 254;
        public int Groups { get; set; }
    }
}
