/*
 * Kinds of websocket message; an unset value reads as Unknown (0).
 */
namespace RenriLia.Matter.Common
{
    public enum WebsocketMessageType
    {
        Unknown = 0,
        ServerInfo = 1,
        Event = 2,
        SuccessResult = 3,
        ErrorResult = 4,
    }
}
