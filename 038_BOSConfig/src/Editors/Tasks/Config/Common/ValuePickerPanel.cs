/*
 * Lets the user pick writable values from the descendants of a configuration node, with a tree of
 * nodes on the left and a grid of candidate values on the right. ShowData (or ShowValue) fixes the
 * root node, fills the tree from a clone of the configuration and restores the last tree path. It
 * then fills the grid through ShowNodeValues, which keeps values by type, declared name,
 * visibility and filter rules before AddRows and Display apply further checks. Choosing a tree
 * node saves its path and rebuilds the grid. Header clicks sort through sortState, and the filter
 * box hides rows without rebuilding them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Namespace;
using BOSCommon.ValueTypes;
using BOSConfig.Editors.Common.Config.Forms;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon.Log.Filters;
using BOSCommon.Log.Common;
using BOSConfig.Editors.Common.Config.Controls;
using UICommon.Editors;



namespace BOSConfig.Editors.Tasks.Config.Common
{
  public partial class ValuePickerPanel : UserControl
  {
    /// <summary>
    /// Root node fixed in ShowData; AddRows drops values whose host has the same path, so the
    /// root's own values are never listed.
    /// </summary>
    private NodeHost mHost;
    /// <summary>
    /// Node whose descendant values fill the grid; it follows the tree selection.
    /// </summary>
    private NodeHost mSelectedNode;
    /// <summary>
    /// When null, ShowNodeValues keeps values of any type.
    /// </summary>
    private HashSet<System.Type> Types;
    /// <summary>
    /// In single-select mode, rows whose value name equals this string are selected after each
    /// rebuild.
    /// </summary>
    public string SelectedValue;
    /// <summary>
    /// Grid sort descriptors; rebuilds reset them to Path ascending, and header clicks change them.
    /// </summary>
    private readonly List<SortDescriptor> sortState = new List<SortDescriptor>();

    public delegate void SelectSourceDelegate(string target);

    /// <summary>
    /// Read in ShowData to set the grid's MultiSelect, and in ShowNodeValues to choose between
    /// selecting all rows and preselecting by SelectedValue.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool SingleSelect { get; set; }

    /// <summary>
    /// Raised on every grid selection change and once at the end of each rebuild.
    /// </summary>
    public event Action SelectionChanged;
    /// <summary>
    /// Receives the path of the node selected in the tree.
    /// </summary>
    public event SelectSourceDelegate GotoSource;

    public ValuePickerPanel()
    {
      InitializeComponent();
    }
    public ValuePickerPanel(HashSet<System.Type> types)
    {
      InitializeComponent();
      Types = types;
    }

    public DataGridViewSelectedRowCollection SelectedRows { get => dgvObjects.SelectedRows; }

    /// <summary>
    /// The name is set before ShowData so that the rebuild it triggers can preselect the matching
    /// rows.
    /// </summary>
    public void ShowValue(IConfig config, NodeHost parentTask, string valueName)
    {
      SelectedValue = valueName;
      ShowData(config, parentTask);
    }

    /// <summary>
    /// Only read when Types is not null, since Select would fail on a null set.
    /// </summary>
    private List<string> TypesAsStringArray
    {
      get
      {
        return Types.Select(x => Reflector.GetTypeString(x)).ToList();
      }
    }

    /// <summary>
    /// Uses parentTask as the root when given, otherwise the whole configuration.
    /// </summary>
    public void ShowData(IConfig config, NodeHost parentTask)
    {
      dgvObjects.MultiSelect = !SingleSelect;
      if (parentTask != null)
      { 
        mSelectedNode = parentTask;
      }
      else
      { 
        mSelectedNode = config.Configuration;
      }

      mHost = mSelectedNode;
      nodeTreeView1.ShowConfigurationClone(config, null);
      if (Types != null)
      {
        nodeTreeView1.UpdateDevicesStyle(config, parentTask, null, ShowFilter.WriteableProperty, TypesAsStringArray);
      }
      nodeTreeView1.Nodes[0].Expand();

      // Falls back to the root's path when no path is stored under this key.
      var path = (string)AppDataStorage.GetData("ValuePickerPanelPath", mSelectedNode.Path);

      nodeTreeView1.SelectPath(path);

      // Subscribed after SelectPath, so the restored selection does not run this handler; the grid
      // below is filled for the root node.
      nodeTreeView1.AfterSelect += new TreeViewEventHandler(propertySelector1_CMObjectReferenceChanged);
      dgvObjects.Rows.Clear();
      ShowNodeValues();
    }

    /// <summary>
    /// Saves the chosen path for the next ShowData and rebuilds the grid for the newly selected
    /// node.
    /// </summary>
    private void propertySelector1_CMObjectReferenceChanged(object sender, TreeViewEventArgs treeViewEventArgs)
    {
      mSelectedNode = (NodeHost)nodeTreeView1.SelectedNode.Tag;

      AppDataStorage.SetData("ValuePickerPanelPath", mSelectedNode.Path);

      dgvObjects.Rows.Clear();
      ShowNodeValues();
    }

    public void ShowNodeValues()
    {
      // The node with path "Building" gets no rows; callers have already cleared the grid.
      if (mSelectedNode.Path == "Building")
      { 
        return;
      }

      List<NodeValueWithId> values = mSelectedNode.Config.GetNodeCopy(mSelectedNode.Path).GetDescendantsValuesWithIds();
      if (values != null)
      {
        dgvObjects.AutoGenerateColumns = false;

        //Filter values by type
        foreach (var nodeValueWithId in values)
        {
          // Each value's Id is looked up in the configuration to get the node's type info.
          var nodeHost = mSelectedNode.Config.Configuration.FindNodeInDescendants(nodeValueWithId.Id);
          if(nodeHost != null)
          { 
            NodeTypeInfo? info;
            List<System.Reflection.PropertyInfo>? nodeValueInfo;
            info = NamespaceBrowser.GetNodeTypeInfo(nodeHost.NodeObject.TypeString);
            nodeValueInfo = info.NodeValues;

            // A value is kept only if its name matches one of the value properties declared for
            // the node's type.
            foreach (var valueInfoInfo in nodeValueInfo)
            {
              foreach (NodeValueData valueData in nodeValueWithId.Values)
              {
                bool typeMatches = Types == null || Types.Contains(valueData.ValueType);
                bool nameMatches = valueData.Name == valueInfoInfo.Name;

                if (typeMatches && nameMatches && !valueData.Attribute.Hidden && !valueData.Attribute.ReadOnly)
                {
                  // Ensure the value is visible based on filtering rules
                  if (!MatchesFilter(nodeHost, valueData.Attribute))
                    continue;

                  // The host comes from MainNode; AddRows skips values whose host is not found.
                  valueData.Host = mSelectedNode.MainNode.FindNodeInDescendants(nodeValueWithId.Id);
                  AddRows(valueData);
                }
              }
            }
          }
        }
      }

      if (!SingleSelect)
      { 
        dgvObjects.SelectAll();
      }
      else
      { 
        dgvObjects.ClearSelection();


      // Every row comes from AddRows, so each Tag is a NodeValueData.
      foreach (DataGridViewRow r in dgvObjects.Rows)
        {
          NodeValueData l = (NodeValueData)r.Tag;

          if (l.Name == SelectedValue)
          {
            r.Selected = true;
          }
        }
      }

      // Sorting runs after selection so the selected rows keep their selection when reordered.
      SortRowsDefault();

      SelectionChanged?.Invoke();
    }

    /// <summary>
    /// Adds cells in the grid's column order (Image, Path, Template, Unit), so a new column needs a
    /// cell here at the same position.
    /// </summary>
    private void AddRows(NodeValueData vd)
    {
      if (vd.Host == null)
      {
        return;
      }

      if (!Display(vd))
      {
        return;
      }
      if (vd.Host.Path == mHost.Path)
      {
        return;
      }

      var dgr = new DataGridViewRow()
      {
        Tag = vd
      };

      DataGridViewImageCell imageCell = new DataGridViewImageCell();
      // With no image path the cell stays empty; an image path that leads to no node or to
      // MainNode itself gets a 1×1 blank bitmap.
      string imagepath = vd.GetImage();
      if (!string.IsNullOrEmpty(imagepath))
      {
        NodeHost imageHost = mSelectedNode.MainNode.GetNode(imagepath, true);
        if (imageHost != null && imageHost != mSelectedNode.MainNode)
        {
          System.Drawing.Image icon = imageHost.GetIcon(20);
          imageCell.Value = icon;
          imageCell.Tag = imagepath;
        }
        else
        {
          imageCell.Value = new Bitmap(1, 1);
        }
      }

      dgr.Cells.Add(imageCell);

      // Host path "A.B" and value name "Setpoint" give "A.B.Setpoint"; the text filter matches
      // against the same string.
      var pathCell = new DataGridViewTextBoxCell()
      {
        Value = vd.Host.Path + "." + vd.Name
      };
      dgr.Cells.Add(pathCell);
      pathCell.ReadOnly = true;

      var templateCell = new DataGridViewTextBoxCell()
      {
        Value = vd.Template
      };
      dgr.Cells.Add(templateCell);

      DataGridViewTextBoxCell unitCell = new DataGridViewTextBoxCell();
      if (!string.IsNullOrEmpty(vd.UnitDescription))
      {
        unitCell.Value = vd.UnitDescription;
      }
      else
      {
        unitCell.Value = "";
      }
      dgr.Cells.Add(unitCell);
      unitCell.ReadOnly = true;

      dgvObjects.Rows.Add(dgr);
    }

    private void SortRowsDefault()
    {
      sortState.Clear();

      sortState.Add(new SortDescriptor("Path", ListSortDirection.Ascending));

      sortState.ApplySorting(dgvObjects);
      sortState.UpdateSortGlyphs(dgvObjects);
    }

    /// <summary>
    /// A value without a template is shown only if its type string is one of the four listed; a
    /// value with a template is shown unless its attribute is read-only.
    /// </summary>
    private bool Display(NodeValueData vd)
    {
      if (string.IsNullOrEmpty(vd.Template))
      {//No Template
        if (vd.Type == "BOSCommon.Drawing.Color, BOSCommon" ||
         vd.Type == "System.String, System.Private.CoreLib" ||
         vd.Type == "BOSCommon.ValueTypes.CMString, BOSCommon" ||
         vd.Type == "BOSCommon.ValueTypes.BOSEnum, BOSCommon")
        {
          return true;
        }
      }
      else if (!vd.Attribute.ReadOnly && !string.IsNullOrEmpty(vd.Template))
      {
        return true;
      }

      return false;

    }

    /// <summary>
    /// Passes when the attribute defines no filter or when the host has no matching setting or its
    /// value is null. Enum settings are compared by integer value, so an enum member with value 2
    /// matches a filter value of 2. Other values are compared by their string forms.
    /// </summary>
    private static bool MatchesFilter(NodeHost host, NodeValueAttribute attribute)
    {
      if (attribute == null || string.IsNullOrEmpty(attribute.FilterPropertyName) || attribute.FilterPropertyValue == null)
        return true; // No filter applied

      var prop = host.NodeObject?.NodeSettings.FirstOrDefault(x => x.Name == attribute.FilterPropertyName);
      if (prop?.Value == null) return true;

      if (prop.Value is Enum e)
      {//Some customers have their own enums
        return Convert.ToInt32(e) == Convert.ToInt32(attribute.FilterPropertyValue);
      }

      return prop.Value.ToString() == attribute.FilterPropertyValue.ToString();
    }

    /// <summary>
    /// The grid is rebuilt after the modal dialog closes so that edited values appear.
    /// </summary>
    private void buttonEditValues_Click(object sender, EventArgs e)
    {
      ValueSettingForm valueSettingForm = new ValueSettingForm(mSelectedNode);
      valueSettingForm.ShowNodeValues((string)null);
      valueSettingForm.ShowDialog();
      dgvObjects.Rows.Clear();
      ShowNodeValues();
    }

    /// <summary>
    /// Does nothing when the tree has no selection.
    /// </summary>
    private void buttonSource_Click_1(object sender, EventArgs e)
    {
      if (nodeTreeView1.SelectedNode == null)
        return;

      var host = nodeTreeView1.SelectedNode.Tag;
      GotoSource?.Invoke(((NodeHost)host).Path);
    }

    private void dgvObjects_SelectionChanged(object sender, EventArgs e)
    {
      SelectionChanged?.Invoke();
    }

    private void FilterToolStripControl_FilterChanged(object sender, string text)
    {
      ApplyFilterToExistingRows(text);
    }

    /// <summary>
    /// Rows are only shown or hidden, never removed. A blank filter shows every row; otherwise each
    /// row is tested against its path, template and unit texts.
    /// </summary>
    private void ApplyFilterToExistingRows(string filterString)
    {
      SearchFilter? searchFilter = null;

      if (!string.IsNullOrWhiteSpace(filterString))
      {
        searchFilter = new SearchFilter();
        searchFilter.SetSearchCriteria(filterString, new List<string> { "path", "template", "unit" });
      }

      foreach (DataGridViewRow row in dgvObjects.Rows)
      {
        if (row.Tag is NodeValueData nodeValueData)
        {
          bool display = true;

          if (searchFilter != null)
          {
            var columns = new List<SearchFilterColumnDetails>
          {
            new("path", nodeValueData.Host.Path + "." + nodeValueData.Name),
            new("template", nodeValueData.Template),
              new("unit", nodeValueData.UnitDescription)
          };

            display = searchFilter.FilterMatch(columns);
          }

          row.Visible = display;
        }
      }
    }

    /// <summary>
    /// Columns marked NotSortable are ignored. Holding Shift while clicking passes multiSort as
    /// true to UpdateSortState.
    /// </summary>
    private void dgvObjects_ColumnHeaderMouseCLick(object sender, DataGridViewCellMouseEventArgs e)
    {
      var column = dgvObjects.Columns[e.ColumnIndex];
      if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
        return;

      bool multiSort = (ModifierKeys & Keys.Shift) == Keys.Shift;

      // Toggle/replace sort descriptor for this column
      sortState.UpdateSortState(column.Name, multiSort);

      // Apply sorting to the grid
      sortState.ApplySorting(dgvObjects);

      // Update glyphs
      sortState.UpdateSortGlyphs(dgvObjects);
    }
  }
}
