/*
 * Sets a theme control's Text from the reference it carries: the referenced host's Name when the
 * reference has a host, else a fallback name. Object controls fall back to objectName, while value
 * and function controls fall back to subname. The three interface checks are independent, so a
 * control implementing more than one has Text assigned by each matching branch in turn.
 */
using BOSCommon.Interfaces;
using BOSCommon.References.Common;
using TelvaZo.Common;

namespace TelvaZo.Helpers
{
    public static class ButtonNameBuilder
    {
        public static void GetName(string objectName, string subname, IThemeControl currentUI)
        {
            if (currentUI is IObjectControl)
            {
                var cm = ((IObjectControl)currentUI).CMObject;
                // With no ReferencedHost the passed-in objectName is shown instead.
                if (cm.ReferencedHost != null)
                {
                    ((IObjectControl)currentUI).Text = cm.ReferencedHost.Name;
                }
                else
                {
                    ((IObjectControl)currentUI).Text = objectName;
                }
            }

            if (currentUI is IValueControl)
            {
                var val = ((IValueControl)currentUI).ObjectValue;
                if (val.ReferencedHost != null)
                {
                    ((IValueControl)currentUI).Text = val.ReferencedHost.Name;
                }
                else
                {
                    ((IValueControl)currentUI).Text = subname;
                }
            }

            if (currentUI is IFunctionControl)
            {

                var function = ((IFunctionControl)currentUI).ObjectFunction;
                if (function.ReferencedHost != null)
                {
                    ((IFunctionControl)currentUI).Text = function.ReferencedHost.Name;
                    return;
                }

                ((IFunctionControl)currentUI).Text = subname;
            }
        }
    }
}
