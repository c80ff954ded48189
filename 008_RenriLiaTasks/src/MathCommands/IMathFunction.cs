/*
 * Declares a function that takes an initial value through Init, has a settable constant factor and
 * maps inputs through Calculate.
 */
namespace RenriLia.Tasks.MathCommands
{
    public interface IMathFunction
    {
        void Init(double initialValue);

        double ConstantFactor { get; set; }

        double Calculate(double input);
    }
}
