/*
 * Where the server is reached: the local host or an explicit IP address.
 */
namespace RenriLia.Matter.Docker
{
    public enum MatterServerHostType
    {
        Localhost,
        IP
    }
}
