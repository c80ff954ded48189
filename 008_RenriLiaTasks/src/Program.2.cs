using RenriLia.Tasks.Common;

namespace RenriLia.Tasks
{
    /// <summary>
    /// Numbered implicitly; Idle is 0 and so the default value.
    /// </summary>
    public enum ProgramState
    {
        Idle,
        Running,
        Aborting
    }
}
