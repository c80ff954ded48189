using System.Collections.Generic;

namespace BOSCommon.Drawing
{
    /// <summary>
    /// The eight favourite colors a color node offers (FavColor1..8), starting as red, green, blue,
    /// white, yellow, cyan, magenta and orange; the node stores the user's own in their place.
    /// </summary>
    public class FavouriteColors : List<Color>
    {
        public FavouriteColors()
        {
            Add(Color.FromArgb(255, 255, 0, 0));
            Add(Color.FromArgb(255, 0, 255, 0));
            Add(Color.FromArgb(255, 0, 0, 255));
            Add(Color.FromArgb(255, 255, 255, 255));
            Add(Color.FromArgb(255, 255, 255, 0));
            Add(Color.FromArgb(255, 0, 255, 255));
            Add(Color.FromArgb(255, 255, 0, 255));
            Add(Color.FromArgb(255, 255, 165, 0));
        }
    }
}
