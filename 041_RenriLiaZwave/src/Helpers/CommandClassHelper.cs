/*
 * Maps Z-Wave class bytes to objects and display text. CreateCommandClass is the single factory:
 * it returns a fresh instance for each known class byte, or null, and logs the outcome when given
 * a node. The other creators filter its output by type. Value classes become subnodes of a parent
 * node, internal classes are collected in a list, and CommandClassesSynchronized uses the factory
 * only to tell implemented classes from unimplemented ones. SplitCamelCase and GetGenericClassName
 * produce display text.
 */
using RenriLia.Zwave.Commands.Application;
using RenriLia.Zwave.Commands.Encapsulation;
using RenriLia.Zwave.Commands.Management;
using RenriLia.Zwave.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Version = RenriLia.Zwave.Commands.Management.Version;

namespace RenriLia.Zwave.Helpers
{
    internal class CommandClassHelper
    {
        public static string SplitCamelCase(string source)
        {
            // Inserts a space at three kinds of zero-width position: before the last capital of a
            // capital run that is followed by a lowercase letter, before any capital that follows
            // a non-capital, and between a letter and a non-letter. For example, "CRC16Encap"
            // becomes "CRC 16 Encap". IgnorePatternWhitespace lets the pattern span several lines.
            Regex reg = new(
                @"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])",
                RegexOptions.IgnorePatternWhitespace);
            return reg.Replace(source, " ");
        }

        /// <summary>
        /// Name for a generic device class byte; 0 and any byte not listed give "Unknown Type".
        /// </summary>
        public static string GetGenericClassName(byte type)
        {
            switch (type)
            {
                case 1:
                    return "Portable Controller";
                case 2:
                    return "Controller";
                case 3:
                    return "AV Control Point";
                case 4:
                    return "Display";
                case 5:
                    return "Network Extender";
                case 6:
                    return "Appliance";
                case 7:
                    return "Notification Sensor";
                case 8:
                    return "Thermostat";
                case 9:
                    return "Windows Covering";
                case 15:
                    return "Repeater Slave";
                case 16:
                    return "Binary Switch";
                case 17:
                    return "Multilevel Switch";
                case 18:
                    return "Remote Switch";
                case 19:
                    return "Toggle Switch";
                case 20:
                    return "Z/IP Gateway";
                case 21:
                    return "Z/IP Node";
                case 22:
                    return "Ventilation";
                case 23:
                    return "Security Panel";
                case 24:
                    return "Wall Controller";
                case 32:
                    return "Binary Sensor";
                case 33:
                    return "Multilevel Sensor";
                case 48:
                    return "Pulse Meter";
                case 49:
                    return "Meter";
                case 64:
                    return "Entry Control";
                case 80:
                    return "Semi Interoperable";
                case 161:
                    return "Alarm Sensor";
                case 255:
                    return "Non Interoperable";
                case 0:
                default:
                    return "Unknown Type";
            }
        }

        /// <summary>
        /// Builds a new instance on every call; a byte with no case returns null.
        /// </summary>
        public static CommandClass CreateCommandClass(byte cmdClass, Node node)
        {
            CommandClass result = null;

            switch (cmdClass)
            {
                #region Application

                case (byte)CommandClasses.BASIC:
                    result = new Basic();
                    break;
                case (byte)CommandClasses.SWITCH_MULTILEVEL:
                    result = new MultilevelSwitch();
                    break;
                case (byte)CommandClasses.SWITCH_BINARY:
                    result = new Switch();
                    break;
                case (byte)CommandClasses.SCENE_ACTIVATION:
                    result = new SceneActivation();
                    break;
                case (byte)CommandClasses.CENTRAL_SCENE:
                    result = new CentralScene();
                    break;
                case (byte)CommandClasses.SENSOR_MULTILEVEL:
                    result = new SensorMultilevel();
                    break;
                case (byte)CommandClasses.SENSOR_BINARY:
                    result = new SensorBinary();
                    break;
                case (byte)CommandClasses.BATTERY:
                    result = new Battery();
                    break;
                case (byte)CommandClasses.WAKE_UP:
                    result = new WakeUp();
                    break;
                case (byte)CommandClasses.CONFIGURATION:
                    result = new Configuration();
                    break;
                case (byte)CommandClasses.MULTI_INSTANCE:
                    result = new MultiInstance();
                    break;
                case (byte)CommandClasses.CLOCK:
                    result = new Clock();
                    break;
                case (byte)CommandClasses.MULTI_CMD:
                    result = new MultiCmd();
                    break;
                case (byte)CommandClasses.CRC_16_ENCAP:
                    result = new CRC16Encap();
                    break;
                case (byte)CommandClasses.VERSION:
                    result = new Version();
                    break;
                case (byte)CommandClasses.MANUFACTURER_SPECIFIC:
                    result = new ManufacturerSpecific();
                    break;
                case (byte)CommandClasses.ASSOCIATION:
                    result = new Association();
                    break;
                case (byte)CommandClasses.SENSOR_ALARM:
                    result = new SensorAlarm();
                    break;
                case (byte)CommandClasses.METER:
                    result = new Meter();
                    break;

                case (byte)CommandClasses.THERMOSTAT_FAN_MODE:
                    result = new ThermostatFanMode();
                    break;
                case (byte)CommandClasses.THERMOSTAT_FAN_STATE:
                    result = new ThermostatFanState();
                    break;
                case (byte)CommandClasses.THERMOSTAT_MODE:
                    result = new ThermostatMode();
                    break;
                case (byte)CommandClasses.THERMOSTAT_OPERATING_STATE:
                    result = new ThermostatOperatingState();
                    break;
                case (byte)CommandClasses.THERMOSTAT_SETPOINT:
                    result = new ThermostatSetpoint();
                    break;

                case (byte)CommandClasses.PROTECTION:
                    result = new Protection();
                    break;

                case (byte)CommandClasses.MULTI_CHANNEL_ASSOCIATION:
                    result = new MultiChannelAssociation();
                    break;
                case (byte)CommandClasses.NOTIFICATION:
                    result = new Notification();
                    break;

                case (byte)CommandClasses.COLOR_SWITCH:
                    result = new ColorSwitch();
                    break;

                case (byte)CommandClasses.ZWAVEPLUS_INFO:
                    result = new ZwavePlusInfo();
                    break;

                case (byte)CommandClasses.SOUND_SWITCH:
                    result = new SoundSwitch();
                    break;

                // These two classes are matched by literal bytes rather than by CommandClasses
                // members.
                case 0x6A:
                    result = new WindowCovering();
                    break;
                case 0x0A:
                    result = new WindowCoveringChild();
                    break;

                #endregion Application

                default:
                    break;
            }

            // Logging happens only when a node is passed; CreateValueCommandClasses and
            // CommandClassesSynchronized pass null, so their calls stay silent.
            if (node != null)
            {
                if (result != null)
                {
                    node.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Info, "Command created: " + result.Name);
                }
                else
                {
                    // For an id with no CommandClasses member, Enum.GetName returns null, so the
                    // text ends after the colon.
                    node.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Info, "Not implemented: 0x" + cmdClass.ToString("X2") + ": " + System.Enum.GetName(typeof(RenriLia.Zwave.Common.CommandClasses), cmdClass));
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a value subnode to parent's host for BASIC and for each listed class that
        /// parent.ValueNodes lacks. BASIC is ensured even when cmdClasses omits it, and classes
        /// that are unimplemented or are not value classes are skipped.
        /// </summary>
        public static void CreateValueCommandClasses(Node parent, byte[] cmdClasses, Node node)
        {
            if (parent.ValueNodes.FirstOrDefault(x => x.CommandClassId == (byte)RenriLia.Zwave.Common.CommandClasses.BASIC) == null)
            {
                RenriLia.Zwave.Common.CommandClass basic = CreateValueNode((byte)RenriLia.Zwave.Common.CommandClasses.BASIC, null);
                if (basic != null)
                {
                    // Add class as a subnode of the node
                    parent.Host.AddSubnode(basic.Name, basic);
                }
            }
            foreach (byte cmdClass in cmdClasses)
            {
                // Presence is judged by CommandClassId among parent.ValueNodes, so a class that is
                // already there is not created again by this loop.
                if (parent.ValueNodes.FirstOrDefault(x => x.CommandClassId == cmdClass) == null)
                {
                    CommandClass commandclass = CreateValueNode(cmdClass, null);
                    if (commandclass != null)
                    {
                        // Add class as a subnode of the node
                        parent.Host.AddSubnode(commandclass.Name, commandclass);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the created class only if it is a CommandClassValue; otherwise the instance is
        /// discarded and null is returned, although the declared type is CommandClass.
        /// </summary>
        public static CommandClass CreateValueNode(byte cmdClass, Node node)
        {
            CommandClass commandclass = CreateCommandClass(cmdClass, node);

            return commandclass as CommandClassValue;
        }

        /// <summary>
        /// Keeps only CommandClassInternal results, one per concrete type, in first-seen order. A
        /// repeated byte, or two bytes that map to the same type, add a single entry.
        /// </summary>
        public static List<CommandClassInternal> CreateInternalCommandClasses(byte[] classes, Node node)
        {
            List<CommandClassInternal> commandClasses = new List<CommandClassInternal>();
            foreach (byte cmdClass in classes)
            {
                CommandClass commandclass = CreateCommandClass(cmdClass, node);
                CommandClassInternal newClass = commandclass as CommandClassInternal;
                if (newClass != null && commandClasses.All(x => x.GetType() != newClass.GetType()))
                {
                    commandClasses.Add(newClass);
                }
            }
            return commandClasses;
        }

        /// <summary>
        /// True when every implemented class in cmdClasses has an entry with the same
        /// CommandClassId in commandClasses. Unimplemented ids are ignored and extra entries do not
        /// matter. An empty list is always false, even when cmdClasses is empty too.
        /// </summary>
        public static bool CommandClassesSynchronized(List<CommandClass> commandClasses, byte[] cmdClasses, Node node)
        {
            if (commandClasses.Count == 0)
            {
                return false;
            }

            foreach (byte cmd in cmdClasses)
            {
                // The instance is built only to learn whether the byte is implemented, and the
                // null node keeps the check from logging.
                CommandClass cls = CreateCommandClass(cmd, null);
                if (cls != null)
                {
                    CommandClass commandClass = commandClasses.FirstOrDefault(x => x.CommandClassId == cmd);
                    if (commandClass == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
