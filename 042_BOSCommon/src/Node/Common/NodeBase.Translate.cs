using System.Globalization;
using BOSCommon.Helpers.Translations;

namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        /// <summary>The text in the language of the server's culture (see <see cref="Translator"/>).</summary>
        protected string Translate(string text)
        {
            return Translator.Translate(text, CultureInfo.CurrentCulture);
        }
    }
}
