using System;

namespace BOSCommon.Drawing
{
    /// <summary>Position and size of an area of a theme control, in pixels.</summary>
    [Serializable]
    public struct Rectangle
    {
        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
