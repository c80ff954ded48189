namespace BOSConfig.Editors.Tasks.Config.TaskCommandEditors
{
    /// <summary>The settings form of a program's Comment command (its string names it): TaskCommandForm.</summary>
    public class CommentForm : TaskCommandForm
    {
    }
}
