/*
 * Settings object whose text form is always "Open ->", with editing handled by a named editor.
 */
using BOSCommon.Object.Attributes;

namespace RenriLia.Matter;

[Serializable]
[Editor("General.Settings.MultiAdminManagerEditor")]
public class MultiAdminManager : BOSCommon.Object.GenericObject
{
    public override string ToString()
    {
        return "Open ->";
    }
}
