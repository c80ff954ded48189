/*
 * Shows a theme template's "Control" setting in a property grid, exposing only template-settable
 * settings plus Style and Image. LoadPanel reads the control from the node, wraps the chosen
 * setting data in an adapter and binds it to the grid. Grid edits write the control back to the
 * node, and adapter changes refresh the grid. LoadPanel must run before any edit, since the edit
 * handler uses mTemplate and mThemeControl.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BOSConfig.Editors.Common.Config.SettingsAdapters;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Config;
namespace BOSConfig.Editors.Theme.Config
{
    public class ControlTemplatePanel : UserControl, IConfigPanel
    {
        public PropertyGrid propertyGridThemePanel;
        private NodeHost mTemplate;
        private IThemeControl mThemeControl;

        public string SelectedDeviceName { get; set; }

        public ControlTemplatePanel()
        {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject)
        {
            mTemplate = selectedObject;

            // The setting must be an IThemeControl; otherwise the as-cast gives null and GetType
            // below throws.
            mThemeControl = mTemplate.GetSetting("Control") as IThemeControl;

            (mThemeControl as HostObject)?.Init(mTemplate);

            Type settingsClass = mThemeControl.GetType();

            // The lookup key has the form "Namespace.Type, AssemblyName", with no version or
            // culture part.
            List<SettingInfoInfo> cmi = NamespaceBrowser.GetControlTypeInfo(settingsClass.FullName + ", " + settingsClass.Assembly.GetName().Name).NodeSettings;

            List<SettingData> sd = new List<SettingData>();

            foreach (SettingInfoInfo info in cmi)
            {
                SettingData datas = new SettingData(info, mThemeControl);

                // Style and Image are listed even when they are not template-settable.
                if (info.TemplateSettable || datas.Name == "Style" || datas.Name == "Image")
                {
                    sd.Add(datas);
                }
            }

            ControlSettingsInfoGridAdapter adapter = new ControlSettingsInfoGridAdapter(mTemplate, sd, settingsClass, mThemeControl);

            propertyGridThemePanel.SelectedObject = adapter;
            adapter.ValueChanged += Adapter_ValueChanged;
        }

        private void Adapter_ValueChanged()
        {
            propertyGridThemePanel.Refresh();
        }        

        private void InitializeComponent()
        {
            this.propertyGridThemePanel = new PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridThemePanel
            // 
            this.propertyGridThemePanel.CategoryForeColor = SystemColors.InactiveCaptionText;
            this.propertyGridThemePanel.Dock = DockStyle.Fill;
            this.propertyGridThemePanel.Location = new Point(0, 0);
            this.propertyGridThemePanel.Name = "propertyGridThemePanel";
            this.propertyGridThemePanel.PropertySort = PropertySort.Categorized;
            this.propertyGridThemePanel.Size = new Size(894, 375);
            this.propertyGridThemePanel.TabIndex = 8;
            this.propertyGridThemePanel.ToolbarVisible = false;
            this.propertyGridThemePanel.PropertyValueChanged += OnControlPropertyValueChanged;
            // 
            // ControlTemplatePanel
            // 
            this.Controls.Add(this.propertyGridThemePanel);
            this.Name = "ControlTemplatePanel";
            this.Size = new Size(894, 375);
            this.ResumeLayout(false);
        }

        private void OnControlPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // After any grid edit, stores the control back under the same "Control" key.
            mTemplate.SetSetting("Control", mThemeControl);
        }
    }
}
