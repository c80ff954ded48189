using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSConfig.Editors.Common.Config.Interfaces;
using RenriLia.Matter;
using RenriLia.Matter.Models.MatterMessageModels;

namespace BOSConfig.Editors.Devices.Matter
{
    /// <summary>
    /// The bindings of a Matter endpoint (031 BindingCluster's "Bindings"): the targets the cluster holds
    /// (GetBindingInfos); a target picked from the endpoints of the node's Matter server is added, the selected one
    /// removed, and the whole list goes to the device (SyncBindingInfos, which gives each target its ACL entry).
    /// </summary>
    public class BindingPanel : ConfigControlBase
    {
        private readonly ListBox mList = new ListBox { Dock = DockStyle.Fill, Name = "listBindings", DisplayMember = nameof(BindingInfo.NodeDescription) };
        private readonly ToolStripComboBox mTargets = new ToolStripComboBox { Name = "comboTargets", DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
        private List<BindingInfo> mBindings;

        public BindingPanel()
        {
            var strip = new ToolStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
            strip.Items.Add(mTargets);
            strip.Items.Add(new ToolStripButton("Add", null, (s, e) => AddSelected()) { Name = "buttonAdd" });
            strip.Items.Add(new ToolStripButton("Remove", null, (s, e) => RemoveSelected()) { Name = "buttonRemove" });
            mTargets.ComboBox.DisplayMember = nameof(BindingInfo.NodeDescription);
            Controls.Add(mList);
            Controls.Add(strip);
            Size = new Size(470, 200);
        }

        public override void LoadControl(IConfig configuration, NodeHost selectedObject, NodeSettingData value)
        {
            base.LoadControl(configuration, selectedObject, value);
            // Every endpoint of the server's nodes, named as the cluster names its targets (the server's names are not sent).
            NodeBase server = selectedObject.GetParentObject(typeof(MatterServer));
            List<BindingInfo> targets = server.Host.GetDescendantsNodeObjectsOfType<MatterEndpoint>().Where(e => !e.IsHidden && e.MatterNode != null)
                .Select(e => new BindingInfo(e.MatterNode.Id, e.Id) { NodeDescription = e.MatterNode.Host.Name + " / " + e.Host.Name }).ToList();
            mTargets.Items.AddRange(targets.ToArray());
            mBindings = (List<BindingInfo>)selectedObject.CallFunction("GetBindingInfos");
            foreach (BindingInfo binding in mBindings)
            {
                binding.NodeDescription = targets.FirstOrDefault(t => t.NodeId == binding.NodeId && t.EndpointId == binding.EndpointId)?.NodeDescription
                    ?? $"Node {binding.NodeId} / Endpoint {binding.EndpointId}";
            }

            ShowBindings();
        }

        private void AddSelected()
        {
            if (mTargets.SelectedItem is BindingInfo target && !mBindings.Any(b => b.NodeId == target.NodeId && b.EndpointId == target.EndpointId))
            {
                mBindings.Add(target);
                Sync();
            }
        }

        private void RemoveSelected()
        {
            if (mList.SelectedItem is BindingInfo binding)
            {
                mBindings.Remove(binding);
                Sync();
            }
        }

        private void Sync()
        {
            Host.CallFunction("SyncBindingInfos", mBindings);
            ShowBindings();
        }

        private void ShowBindings()
        {
            mList.Items.Clear();
            mList.Items.AddRange(mBindings.ToArray());
        }
    }
}
