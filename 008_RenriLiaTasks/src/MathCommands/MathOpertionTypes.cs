/*
 * Lists the four basic arithmetic operations, valued 0 through 3 in declaration order.
 */
namespace RenriLia.Tasks.MathCommands
{
    public enum MathOpertionTypes
    {
        Addition,Subtraction,Multiplication,Division
    }
}
