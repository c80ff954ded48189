/// <summary>
/// Holds two internal version string constants, labelled Fody and PropertyChanged.
/// </summary>
internal class RenriLiaSamsungTV_ProcessedByFody
{
    internal const string FodyVersion = "6.9.2.0";
    internal const string PropertyChanged = "4.1.0.0";
}
