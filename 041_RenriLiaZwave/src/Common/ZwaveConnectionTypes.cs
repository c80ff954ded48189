/*
 * Two connection kinds without explicit values: Serial is 0, Colibri 1.
 */
namespace RenriLia.Zwave.Common;

public enum ZwaveConnectionTypes
{
    Serial,
    Colibri
}
