/*
 * Edits a Restart task command in a dialog. Edit copies the command's delay, reference and
 * interval unit into the controls, and the OK handler writes them back into that same command
 * object, so Edit must run first. Window bounds are restored on construction and saved on closing.
 */
using BOSCommon.Node.Common;
using System;
using System.Windows.Forms;
using BOSCommon.Interfaces;
using RenriLia.Tasks.Common;
using RenriLia.Tasks.TaskCommands;
using BOSConfig.Editors.Common.Config.Helpers;

namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
  public partial class RestartForm : Form, ICommandEditor
  {
    #region Properties
    public Restart command;
    public static NodeHost serverDeviceList;
    #endregion

    public RestartForm()
    {
      InitializeComponent();
      AppDataStorage.ApplyFormBounds(this);
    }

    public void Edit(TaskCommandBase editedCommand, IConfig config, NodeHost parentTask)
    {
      // The cast throws InvalidCastException if any other command type is passed in.
      command = (Restart)editedCommand;

      // NumericUpDown throws if Time is outside the designer range, whose minimum is 1.
      this.numericUpDownConstant.Value = command.Time;
      this.propertySelectorInputProperty.ShowData(config, command.Reference, parentTask, new Type[] { typeof(int) });
      // The list is filled before SelectedItem is set so the command's interval name can be
      // matched.
      this.comboBoxInterval.DataSource = Enum.GetNames(typeof(RestartIntervalEnum));
      this.comboBoxInterval.SelectedItem = command.DelayInterval.ToString();

      if(command.UseReference)
      {
        this.radioButtonProperty.Checked = true;
      }
      else
      {
        this.radioButtonConstant.Checked = true;
      }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
    }

    private void button1_Click(object sender, EventArgs e)
    {
      // All four fields are stored whichever radio button is checked, so the unused delay source
      // keeps its value.
      command.Time = (int)this.numericUpDownConstant.Value;
      command.UseReference = this.radioButtonProperty.Checked;
      command.Reference = this.propertySelectorInputProperty.SelectedProperty;
      command.DelayInterval = (RestartIntervalEnum)Enum.Parse(typeof(RestartIntervalEnum), (string)this.comboBoxInterval.SelectedItem, true);

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void RestartForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      AppDataStorage.SaveFormBounds(this);
    }
  }
}
