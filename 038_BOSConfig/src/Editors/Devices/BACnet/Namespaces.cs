// BACnetImportForm.cs names these namespaces in its usings and nothing in this tree holds them; they carry
// nothing the form calls, so they are declared here empty.
namespace BOSCommon.Extensions { }

namespace UICommon.Extensions { }

namespace UICommon.Themes { }
