/*
 * Builds the ASCII bytes of one CRLF-terminated command for the driver's send queue, adding a
 * player or group ID to the query string. There are three paths: browse and group-info commands
 * are sent as given, player commands get pid, and commands built with group=true get gid.
 */
using BOSCommon.Drivers.Common;
using System.Globalization;
using System.Text;

namespace RenriLia.Denon.Driver
{
    public class DenonQueueObject : QueueItemAck
    {
        public string Command { get; set; }

        public int PlayerID;

        public DenonQueueObject(string command, int playerID, bool group = false)
        {
            // Sent unchanged, with Command and PlayerID left unset.
            if (command.Contains("browse/browse") || command.Contains("/group/get_group_info"))
            {
                var tempCommand = command + "\r\n";
                Data = Encoding.ASCII.GetBytes(tempCommand);
            }
            else if (!group)
            {
                PlayerID = playerID;
                Command = command;
                var str = Command;

                // An ID of 0 means no ID is added.
                if (PlayerID != 0)
                {
                    if (command.Contains("?"))
                    {
                        if (!command.Contains("heos://group"))
                        {
                            var split = str.Split('?');
                            // An existing query gets pid placed first: "cmd?x=1" with ID 12
                            // becomes "cmd?pid=12&x=1". Only the text after the first '?' is kept
                            // as the rest of the query.
                            str = split[0] + "?pid=" + PlayerID.ToString(CultureInfo.InvariantCulture) + "&" + split[1];
                        }
                        else
                        {
                            if (!command.Contains("set_group"))
                                str = str + "&gid=" + PlayerID.ToString(CultureInfo.InvariantCulture);
                        }

                    }
                    else
                    {
                        if (!command.Contains("heos://group"))
                            str = str + "?pid=" + PlayerID.ToString(CultureInfo.InvariantCulture);
                    }
                }
                str += "\r\n";
                Data = Encoding.ASCII.GetBytes(str);
            }
            else
            {
                PlayerID = playerID;
                Command = command;
                var str = Command;
                if (PlayerID != 0)
                {
                    if (command.Contains("?"))
                    {
                        // Same shape with gid: "cmd?x=1" with ID 7 becomes "cmd?gid=7&x=1".
                        var split = str.Split('?');
                        str = split[0] + "?gid=" + PlayerID.ToString(CultureInfo.InvariantCulture) + "&" + split[1];
                    }
                    else
                    {
                        str = str + "?gid=" + PlayerID.ToString(CultureInfo.InvariantCulture);
                    }
                }
                str += "\r\n";
                Data = Encoding.ASCII.GetBytes(str);
            }
        }
    }
}
