// Namespaces the part's files name in their usings (BrokerDriver.cs, MQTTModels.cs) and that no
// library of this tree holds; they carry nothing the part calls, so they are declared here empty.
namespace BOSCommon.Tools { }
namespace BOSCommon.Streams { }
namespace BOSCommon.Resources { }
