/*
 * Shows the KNX server settings form for the current host, or brings forward the one already open
 * for that host. A WebRTC offer is requested only when the license enables the tunnel service, so
 * otherwise the form gets null; the value is returned unchanged.
 */
using BOSCommon.Config.Editors;
using BOSCommon.Data;
using BOSCommon.Services.WebRTC;
using System.Linq;
using System.Windows.Forms;

namespace RenriLia.EIB.Config
{
    public class KNXServerSettingEditor : EditorBaseForm
    {
        public override object LoadForm(object value)
        {       
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == nameof(KNXServerSettingForm));

            // A form with this name that belongs to another host is passed over, and a new one is
            // opened.
            if (form != null && ((KNXServerSettingForm)form).Host == Host) 
            {
                form.BringToFront();
                return value;
            }

            var config = Host.Config;

            var license = (License2)Host.MainNode.CallFunction("GetLicense");

            WebRTCOfferBOS4 offerBOS4 = null;

            if (license.TunnelService)
            {
                offerBOS4 = (WebRTCOfferBOS4)Host.CallFunction("GetKNXServerSettingOffer", Host.Path);
            }

            var dialog = new KNXServerSettingForm(Host);

            dialog.Init(config, offerBOS4, license.TunnelService);

            dialog.Show();

            return value;
        }
    }
}
