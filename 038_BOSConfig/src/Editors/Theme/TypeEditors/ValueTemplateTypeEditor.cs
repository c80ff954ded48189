/*
 * Shows a drop-down tree of value templates rooted at the default template node for the edited
 * NodeValueData's controls, with its current template preselected. Choosing a node raises
 * AfterSelect, whose handler builds a new ValueTemplateReference for that node. The handler then
 * initialises the reference against the same NodeValueData and closes the drop-down. EditValue and
 * the handler share state through fields: the service, the NodeValueData, the template under
 * construction and the first-select flag. The tree view is created once per editor instance and
 * reused on every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using BOSCommon.Node;
using BOSCommon.Node.Common;

using BOSCommon.Interfaces;

using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSConfig.Editors.Common.Config.Controls;
using BOSConfig.Editors.Common.Config.SettingsAdapters;

namespace BOSConfig.Editors.Theme.TypeEditors
{
	public class ValueTemplateTypeEditor : UITypeEditor
	{
		NodeTreeView treeView = new NodeTreeView();
		/// <summary>
		/// While this is true, the next AfterSelect only clears it instead of taking a pick.
		/// </summary>
		bool fistSelect = true;
		
		IWindowsFormsEditorService wfes;
		Type mType;
		ValueTemplateReference mTemplate;
		IConfig mConfig;

		NodeValueData nvi;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			mConfig = SettingsInfoGridAdapterHelpers.GetIConfigFromContext(context);
			List<object> objects = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (wfes != null)
			{
				// The grid's instance must be the NodeValueData being edited; the handler later
				// initialises the chosen template against it.
				nvi = (NodeValueData)context.Instance;

				Panel p = new Panel();

				// Starts as the current value, so closing the drop-down without a pick keeps it.
				mTemplate = value as ValueTemplateReference ?? new ValueTemplateReference();

				NodeHost editValueTemplateHost = mConfig.Configuration.GetNode(ValueTemplateReference.GetDefaultTemplatePath(nvi.Controls), true);
				treeView.ShowConfiguration(mConfig, editValueTemplateHost, false);
				((Control)treeView).Dock = DockStyle.Fill;
				treeView.HideControlStyles(treeView.Nodes[0]);
				// Detaching first keeps the preselect below from firing the handler. It also stops
				// repeated calls from stacking handlers on the shared tree view.
				treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);
				// For example, a template named T under a host at path P is preselected by the
				// path P\T.
				treeView.SelectPath(editValueTemplateHost.Path + "\\" + nvi.Template);
				// The handler is attached once, after the preselect, so the next select is the user's pick.
				fistSelect = false;
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
				
				((Control)p).Controls.Add(treeView);
				((Control)p).Height = 300;
				if (((Control)p).Height > 400)
				{
					((Control)p).Height = 400;
				}
				// Blocks until the drop-down closes, either through the handler's CloseDropDown or
				// by the user. mTemplate therefore holds a new reference only if a node was
				// picked.
				wfes.DropDownControl(p);

				return mTemplate;
			}
			// Without an editor service, this returns whatever mTemplate holds from an earlier
			// call, or null if there was none.
			return mTemplate;
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(wfes != null)
			{
				if (!fistSelect)
				{
					mTemplate = new ValueTemplateReference();
					// Each tree node's Tag is expected to be its NodeHost, whose path becomes the
					// reference's object name.
					mTemplate.ObjectName = ((NodeHost)treeView.SelectedNode.Tag).Path;
					mTemplate.ReferencedHost = (NodeHost)treeView.SelectedNode.Tag;
					mTemplate.Init(nvi, "");
					wfes.CloseDropDown();
				}
				else
				{
					fistSelect = false;
				}
			}
		}

	}
}
