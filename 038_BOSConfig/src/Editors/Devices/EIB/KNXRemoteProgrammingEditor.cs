/*
 * Opens the remote-programming window for the current host, or brings forward one already open for
 * that same host. A tunnel offer is requested only when the license enables the tunnel service.
 */
using BOSConfig.Editors.Common.Config.Editors;
using BOSConfig.Editors.Devices.EIB;
using System.Linq;
using System.Windows.Forms;

namespace BOSConfig.Editors.Devices.EIB
{
    public class KNXRemoteProgrammingEditor : EditorBaseForm
    {
        public override object LoadForm(object value)
        {
            // If the form is already opened, just bring it to front.
            Form existing = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == "RemoteProgrammingForm");
            // The match is by form Name, so a window open for a different host does not block a
            // second window for this host.
            if (existing != null && ((KNXRemoteProgrammingForm)existing).Host == Host)
            {
                existing.BringToFront();
                return value;
            }

            var config = Host.Config;
            var license = (BOSCloud.Data.License2)Host.MainNode.CallFunction("GetLicense", null);

            // Only ask device for WebRTC offer when security tunnel is licensed.
            BOSCommon.Services.WebRTC.WebRTCOffer webRTCOffer = null;
            // Without the tunnel license the offer stays null and Init receives false.
            if (license.TunnelService)
            {
                webRTCOffer = (BOSCommon.Services.WebRTC.WebRTCOffer)Host.CallFunction("GetKNXServerSettingOffer", new object[] { Host.Path });
            }

            KNXRemoteProgrammingForm form = new KNXRemoteProgrammingForm(Host);
            form.Init(config, webRTCOffer, license.TunnelService);
            // Show is modeless, so LoadForm returns at once with the value unchanged.
            form.Show();

            return value;
        }
    }
}
