/*
 * Property-grid editor that loads a certificate or key file into an MQTT node's settings.
 * EditValue maps the edited property name to a file filter, shows an open-file dialog and reads
 * the whole file as text. It then stores the text through the node host's SetSetting, under a
 * setting name chosen from the same property name. The value passed in is returned unchanged; the
 * file contents reach the node only through that setting.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using BOSConfig.Editors.Common.Config;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Devices.MQTT
{
    public class FileImport : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null)
            {
                SettingsInfoGridAdapter? adapter = context.Instance as SettingsInfoGridAdapter;
                if (adapter != null)
                {
                    // Without a host, or when the node object is not an MQTT node, nothing is read
                    // or stored.
                    if (adapter.Host == null) return value;

                    RenriLia.MQTT.MQTT node = adapter.Host.NodeObject as RenriLia.MQTT.MQTT;
                    if (node == null) return value;

                    string extensionsFilter;
                    // Only the three editor property names are accepted; any other name throws
                    // before a dialog opens.
                    switch (context.PropertyDescriptor.Name)
                    {
                        case "CaCertificateEditor":
                        case "ClientCertificateEditor":
                            extensionsFilter = "Certificate file|*.pem;*.crt;*.cer";
                            break;

                        case "ClientKeyEditor":
                            extensionsFilter = "Key file|*.key";
                            break;

                        default:
                            throw new InvalidOperationException("Unknown editor source");
                    }

                    // Cancelling the dialog leaves certificate empty, and that empty string is
                    // still written to the setting below.
                    string certificate;
                    OpenFileDialog openFileDialog1 = new OpenFileDialog { Filter = extensionsFilter };
                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        using (Stream? fileStream = openFileDialog1.OpenFile())
                        {
                            using (StreamReader reader = new StreamReader(fileStream))
                            {
                                // StreamReader detects the encoding from a byte order mark and
                                // otherwise reads UTF-8, so a PEM file is stored as its full text.
                                certificate = reader.ReadToEnd();
                            }
                        }
                    }
                    else
                    {
                        certificate = string.Empty;
                    }
                    string settingName;
                    // Maps the editor property to the setting it writes, e.g. "ClientKeyEditor"
                    // writes "ClientKey".
                    switch(context.PropertyDescriptor.Name)
                    {
                        case "CaCertificateEditor":
                            settingName = "CaCertificate";
                            break;
                            case "ClientCertificateEditor":
                            settingName = "ClientCertificate";
                            break;
                        case "ClientKeyEditor":
                            settingName = "ClientKey";
                            break;
                        default:
                            throw new InvalidOperationException("Unknown editor source");
                    }

                    node.Host.SetSetting(settingName, certificate, false);
                }
            }
            // Returning the original value leaves the edited property itself unchanged.
            return value;
        }
    }
}
