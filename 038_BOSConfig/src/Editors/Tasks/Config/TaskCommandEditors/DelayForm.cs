namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>The settings form of a program's Delay command (its string names it): TaskCommandForm.</summary>
    public class DelayForm : TaskCommandForm
    {
    }
}
