/*
 * Declares the control's ConfigControlBase base and the scene settings that its grid edits in
 * place.
 */
using BOSCommon.Config.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Config.Controls;
using System.Windows.Forms;
using RenriLia.Tasks.Common.Scene;
using BOSCommon.Interfaces;

namespace RenriLia.Tasks.Config.SceneCommandEditors
{
  public partial class SceneListControl : ConfigControlBase
  {
    /// <summary>
    /// RefreshList reloads this from the host's "Settings"; each grid row's Tag is one of its
    /// Values.
    /// </summary>
    private SceneParameters mSettings;

  }
}
