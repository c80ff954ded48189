using System;

namespace BOSCommon.Drawing
{
    /// <summary>
    /// Position of a theme control in its holder, in pixels from the top left corner.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public override string ToString()
        {
            return X + ", " + Y;
        }
    }
}
