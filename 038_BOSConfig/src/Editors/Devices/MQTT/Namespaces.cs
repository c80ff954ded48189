// ClientsPanel.cs names this namespace in its usings and nothing in this tree holds it; it carries
// nothing the panel calls, so it is declared here empty.
namespace BOSCommon.Node.Object.Base { }
