// The add and remove procedures (Driver.Enums) read the controller's status byte as NodeStatuses:
// the one NodeStatus enum.
global using NodeStatuses = RenriLia.Zwave.Common.NodeStatus;

namespace RenriLia.Zwave.Driver.Enums
{
}
