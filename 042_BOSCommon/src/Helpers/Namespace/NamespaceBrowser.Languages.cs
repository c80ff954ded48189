using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BOSCommon.Helpers.Namespace
{
    public static partial class NamespaceBrowser
    {
        /// <summary>The languages a user's texts can be set to: the neutral cultures (the invariant one left out).</summary>
        public static IEnumerable<CultureInfo> Languages => CultureInfo.GetCultures(CultureTypes.NeutralCultures).Where(c => c.Name.Length > 0);
    }
}
