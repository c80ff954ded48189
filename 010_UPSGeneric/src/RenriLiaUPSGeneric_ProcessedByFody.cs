/// <summary>
/// Holds two version string constants and has no behaviour.
/// </summary>
internal class RenriLiaUPSGeneric_ProcessedByFody
{
    internal const string FodyVersion = "6.9.2.0";
    internal const string PropertyChanged = "4.1.0.0";
}
