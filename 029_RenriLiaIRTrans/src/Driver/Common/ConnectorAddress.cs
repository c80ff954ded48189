/*
 * Value type that pairs a remote name with a command name; Asnd reads both to build its command
 * text and its ToString output.
 */
namespace RenriLia.IRTrans.Driver.Common;

public struct ConnectorAddress
{
    private string mRemote;
    private string mCommand;

    public ConnectorAddress(string remote, string command)
    {
        mRemote = remote;
        mCommand = command;
    }
    public string Remote
    {
        get => mRemote;
        set => mRemote = value;
    }

    public string Command
    {
        get => mCommand;
        set => mCommand = value;
    }
}
