namespace BOSCommon.Interfaces
{
    /// <summary>
    /// An editor (panel or form) that shows live values of a node and its subnodes: registered
    /// with IConfig.RegisterSubnodeManager, it is told each value the configurator reads from
    /// the server (node path, value name, new value).
    /// </summary>
    public interface ISubnodeManager
    {
        void PropertyChanged(string objectName, string propertyName, object value);
    }
}
