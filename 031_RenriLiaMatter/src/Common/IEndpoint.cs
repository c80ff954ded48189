/*
 * A minimal endpoint contract that exposes only a 16-bit endpoint id.
 */
namespace RenriLia.Matter.Common
{
    public interface IEndpoint
    {
        ushort Id { get; }
    }
}
