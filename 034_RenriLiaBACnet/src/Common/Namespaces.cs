// BACnetObjectBase.cs and BACnetDriver.cs name these namespaces in their usings and nothing in this tree holds
// them; they carry nothing the files call, so they are declared here empty.
namespace BOSCommon.Data.Events { }

namespace BOSCommon.Node.NodeProvider { }
