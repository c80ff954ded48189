namespace RenriLia.Matter.Models.Enums.Actions
{
    /// <summary>
    /// Unknown takes the place of Other at value 0.
    /// </summary>
    public enum ActionErrorEnum : byte
    {
        Unknown = 0, // Represents Other in spec
        Interrupted = 1
    }
}
