namespace BOSCommon.Drawing
{
    public partial class Color
    {
        /// <summary>The saturation (0 to 1) of the HSL model, as System.Drawing.Color gives it; 0 for grey.</summary>
        public float GetSaturation()
        {
            int max = System.Math.Max(R, System.Math.Max(G, B));
            int min = System.Math.Min(R, System.Math.Min(G, B));
            int sum = max + min;
            return max == min ? 0 : (float)(max - min) / (sum <= 255 ? sum : 510 - sum);
        }
    }
}
