/*
 * Lists logic gate kinds AND, OR and XOR with explicit values 0 to 2.
 */
namespace RenriLia.Tasks
{
    public enum GateType
    {
        AND = 0,
        OR = 1,
        XOR = 2
    }
}
