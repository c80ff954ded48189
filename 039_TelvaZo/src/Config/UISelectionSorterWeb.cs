/*
 * Orders theme controls by their index in the holder that the mask reports for each one, as an
 * IComparer for sorting.
 */
using NORSAVANCommon.Interfaces;
using System.Collections.Generic;

namespace TelvaZo.Config
{
    public class UISelectionSorterWeb : IComparer<IThemeControl>
    {
        private readonly ThemeEditorWebMask mMask;
        public UISelectionSorterWeb(ThemeEditorWebMask mask)
        {
            mMask = mask;
        }

        /// <summary>
        /// Returns x's index minus y's index, so indexes 2 and 5 give -3 and x sorts first; each
        /// index comes from that control's own holder.
        /// </summary>
        public int Compare(IThemeControl x, IThemeControl y)
        {
            var holderX = mMask.GetHolderForControl(x);
            if (holderX != null)
            {
                int xIdx = holderX.Controls.IndexOf(x);
                var holderY = mMask.GetHolderForControl(y);
                if (holderY != null)
                {
                    int yIdx = holderY.Controls.IndexOf(y);
                    return xIdx - yIdx;
                }
            }
            // Returns 0 when either control has no holder, so the pair counts as equal.
            return 0;
        }
    }
}
