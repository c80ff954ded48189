namespace RenriLia.Sonos.Driver
{
    /// <summary>
    /// Declares a parameterless void callback type, so handlers get no data and return nothing.
    /// </summary>
    public delegate void EnforceGroupSettingsDelegate();
}
