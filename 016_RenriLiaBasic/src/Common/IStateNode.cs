/*
 * Contract for nodes that update state from the object given to OnCommandSent.
 */
namespace RenriLia.Basic.Common
{
    public interface IStateNode
    {
        void OnCommandSent(object state);
    }
}
