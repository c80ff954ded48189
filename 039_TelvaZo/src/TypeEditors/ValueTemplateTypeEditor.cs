/*
 * Drop-down property-grid editor that picks a value template from a tree. EditValue fills a reused
 * NodeTreeView with the configuration under the default template path for the edited
 * NodeValueData's Controls, preselects the current template and opens the tree in the drop-down.
 * The AfterSelect handler turns the user's pick into a ValueTemplateReference, stores it in
 * mTemplate and closes the drop-down; EditValue then returns it, or the old value if nothing was
 * picked.
 */
using NORSAVANCommon.Config.Controls;
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Interfaces;
using NORSAVANCommon.Node.Attributes;
using NORSAVANCommon.Node.Common;
using NORSAVANCommon.References;
using TelvaZo.Common;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelvaZo.TypeEditors
{
    public class ValueTemplateTypeEditor : UITypeEditor
    {
       
        private IWindowsFormsEditorService wfes;
        private Type mType;
        /// <summary>
        /// Created once per editor instance and reused by every EditValue call.
        /// </summary>
        private NodeTreeView treeView = new NodeTreeView();
        /// <summary>
        /// Set while SelectPath preselects the current template, so an AfterSelect that does not
        /// come from the user is ignored.
        /// </summary>
        private bool fistSelect = true;
        /// <summary>
        /// Pick made in the drop-down; null until the user selects a node during the current edit.
        /// </summary>
        private ValueTemplateReference mTemplate;
        private IConfig mConfig;
        /// <summary>
        /// The NodeValueData being edited, read by the handler when it builds the reference.
        /// </summary>
        private NodeValueData nvi;


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            mConfig = NORSAVANCommon.Config.SettingsAdapters.SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
            NORSAVANCommon.Config.SettingsAdapters.SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
            wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (wfes != null)
            {
                // context.Instance must be the NodeValueData itself, or this cast throws.
                nvi = (NodeValueData)context.Instance;
                Panel controlList = new Panel();               
                // Start with no pick, so closing the drop-down without a pick returns the
                // existing value.
                mTemplate = null;

                NodeHost valuesNode = mConfig.Configuration.GetNode(ValueTemplateReference.GetDefaultTemplatePath(nvi.Controls));
                treeView.ShowConfiguration(mConfig, valuesNode);
                treeView.Dock = DockStyle.Fill;
                treeView.HideControlStyles(treeView.Nodes[0]);
                fistSelect = true;
                // The path joins the values node's path and the current template name with one
                // backslash, so a path Values and template T1 give Values\T1.
                treeView.SelectPath(valuesNode.Path + "\\" + nvi.Template);
                fistSelect = false;
                // The tree view is kept between edits, so the handler is attached once.
                treeView.AfterSelect -= TreeView_AfterSelect;
                treeView.AfterSelect += TreeView_AfterSelect;
                controlList.Controls.Add(treeView);
                controlList.Height = 300;
                int actualHeight = 400;

                // With the fixed height of 300 below the 400 cap, the panel stays 300 high.
                if (controlList.Height > actualHeight)
                {
                    controlList.Height = actualHeight;
                }

                // DropDownControl blocks until the drop-down closes, either through the handler's
                // CloseDropDown or by the user dismissing it.
                wfes.DropDownControl(controlList);
                return mTemplate ?? value;

            }
            return mTemplate;
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (wfes != null)
            {
                // A selection raised while fistSelect is set is skipped once and the flag is
                // cleared.
                if (!fistSelect)
                {
                    mTemplate = new ValueTemplateReference();
                    mTemplate.ObjectName = ((NodeHost)treeView.SelectedNode.Tag).Path;
                    mTemplate.ReferencedHost = (NodeHost)treeView.SelectedNode.Tag;
                    mTemplate.Init(nvi, "");
                    wfes.CloseDropDown();
                    return;
                }
                fistSelect = false;
            }
        } 
    }
}
