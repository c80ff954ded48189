/*
 * Enumerates five alarm panel types with no explicit values, so they number from zero upward in
 * the order listed.
 */
namespace RenriLia.Paradox.Common;

public enum AlarmPanelType
{
    Evo48,
    Evo96,
    Evo192,
    Dgp848,
    DgpNe96
}
