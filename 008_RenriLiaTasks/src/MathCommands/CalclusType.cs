/*
 * Lists three calculus modes: constant, integral or derivative.
 */
namespace RenriLia.Tasks.MathCommands
{
    public enum CalclusType
    {
        Constant,
        Integral,
        Derivate
    }
}
