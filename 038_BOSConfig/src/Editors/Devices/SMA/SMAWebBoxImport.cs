using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using BOSCommon.Config;
using UICommon.Controls;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;

namespace BOSConfig.Editors.Devices.SMA
{
    /// <summary>
    /// Editor used for the webbox import (discovery feature)
    /// </summary>
    public class SMAWebBoxImport : UITypeEditor 
    {
        #region Public Properties

        /// <summary>
        /// The name of this View
        /// </summary>
        public string Name
        {
            get { return "Configure"; }
        }

        /// <summary>
        /// Available both online and offline
        /// </summary>
        public bool EnabledOffline
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Displays the UITypeEditor as a modal dialog. Method overridden from UITypeEditor.
        /// </summary>
        /// <param name="context">Describes the context of the BOScontroller where the editor is invoked. </param>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object hasn't changed, this should return the same object it was passed.</returns>    
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // context.Instance has to be a SettingsInfoGridAdapter; any other instance makes this
            // cast throw.
            NodeHost host = ((BOSConfig.Editors.Common.Config.SettingsAdapters.SettingsInfoGridAdapter)(context.Instance)).Host;
            LoadForm(host);
            // The edited value is returned unchanged, because the import only adds nodes to the
            // tree.
            return value;
        }

        public void LoadForm(NodeHost host)
        {
            NodeHost Host = host;
            
            SMAJsonRpcImport Device = new SMAJsonRpcImport(host);
            List<SMASubdevice> Subdevices = Device.GetDevices();

            // A null list means the logger could not be reached, and only then is the error dialog
            // shown. An empty list counts as a successful query and changes nothing.
            if (Subdevices == null)
            {
                ErrorMessage("Error connecting to device.");
                return;
            }

            if (Subdevices.Count > 0)
            {
                foreach (SMASubdevice Subdevice in Subdevices)
                {
                    // Each device's DeviceType is joined to the RenriLia.SMA.Subdevices namespace
                    // to give the class name, so every reported type needs a class of exactly that
                    // name in that namespace. Type.GetType returns null for a name it cannot
                    // resolve.
                    RenriLia.SMA.Common.SMASubdevice sd = (RenriLia.SMA.Common.SMASubdevice)Reflector.CreateInstance(Type.GetType("RenriLia.SMA.Subdevices." + Subdevice.DeviceType + ", RenriLia.SMA"));
                    sd.DeviceKey = Subdevice.DeviceKey;
                    NodeHost nd = new NodeHost(Subdevice.DeviceName, sd);
                    // Each discovered device becomes a new child node, so running the import again
                    // adds further nodes next to the existing ones.
                    Host.AddSubnodeCopy(nd, -1);
                }
                // The tree is refreshed once after every device has been added, not once per
                // device. It is skipped when nothing was found.
                Host.Config.RefreshTreeNode(Host);
            }
        }

        static void ErrorMessage(string message)
        {
            AdvancedMessageBox msgBox = new AdvancedMessageBox(CMMsgBoxStyle.UserNotified, "Import of SMA devices failed.", "", message, MessageBoxIcon.Error);
            msgBox.ShowDialog();
        }
    }
}
