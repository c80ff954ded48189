/// <summary>
/// Holds the Fody and PropertyChanged add-in version strings as constants.
/// </summary>
class RenriLiaUPS_ProcessedByFody
{
    internal const string FodyVersion = "6.9.2.0";
    internal const string PropertyChanged = "4.1.0.0";
}
