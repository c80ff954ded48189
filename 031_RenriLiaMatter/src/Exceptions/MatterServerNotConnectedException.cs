using System;

namespace RenriLia.Matter.Exceptions
{
    /// <summary>
    /// Thrown when a command is sent while the websocket to the server is not open.
    /// </summary>
    public class MatterServerNotConnectedException : Exception
    {
    }
}
