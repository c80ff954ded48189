using System;

namespace BOSCommon.Drawing
{
    /// <summary>
    /// One entry of the building's system colors, as the clients receive it.
    /// </summary>
    [Serializable]
    public class SystemColor
    {
        public SystemColor(string name, Color color, string path)
        {
            Name = name;
            Color = color;
            Path = path;
        }

        public string Name { get; set; }
        public Color Color { get; set; }
        public string Path { get; set; }
    }
}
