/*
 * Lists the run, settings and rename permission flags for a variable group, and a read-only group
 * type name.
 */
namespace RenriLia.Tasks.Controls.VariableGroup
{
    public interface IVariableGroup
    {
        bool AllowRun { get; set; }
        bool AllowSettings { get; set; }
        bool AllowRename { get; set; }
        string GroupType { get; }
    }
}
