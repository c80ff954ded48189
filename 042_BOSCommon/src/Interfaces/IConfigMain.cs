namespace BOSCommon.Interfaces
{
    /// <summary>The configurator's main window: the session panel it shows.</summary>
    public interface IConfigMain
    {
        IConfig IConfigPanel { get; }
    }
}
