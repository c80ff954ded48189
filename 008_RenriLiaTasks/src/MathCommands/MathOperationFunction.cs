/*
 * Names single-argument math functions in lowercase. Because none is explicitly 0, a default value
 * means no function, and the other members count up from 1.
 */
namespace RenriLia.Tasks.MathCommands
{
    public enum MathOperationFunction
    {
        none = 0,
        abs,
        acos,
        asin,
        atan,
        ceil,
        cos,
        cosh,
        exp,
        floor,
        log,
        log10,
        round,
        sign,
        sin,
        sinh,
        sqrt,
        tan,
        tanh,
        truncate,
        pow10
    }
}
