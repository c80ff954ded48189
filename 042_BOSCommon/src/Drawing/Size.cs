using System;

namespace BOSCommon.Drawing
{
    /// <summary>
    /// Width and height of a theme control or panel, in pixels.
    /// </summary>
    [Serializable]
    public struct Size
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public override string ToString()
        {
            return Width + " x " + Height;
        }
    }
}
