/*
 * Two frame directions without explicit values: Request 0, Response 1.
 */
namespace RenriLia.Zwave.Driver.Common;

public enum CommandType
{
    Request,
    Response
}
