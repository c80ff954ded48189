namespace RenriLia.SMA;

using System.CodeDom.Compiler;

/// <summary>
/// Exposes assembly information that MSBuild gathered into constants for source generation.
/// </summary>
internal static partial class ThisAssembly
{
    /// <summary>
    /// The name of this assembly.
    /// </summary>
    internal const string AssemblyName = "RenriLia.SMA";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "RenriLia.SMA";

    /// <summary>
    /// The root namespace, equal to the <see cref="AssemblyName"/>.
    /// </summary>
    internal const string RootNamespace = "RenriLia.SMA";

    /// <summary>
    /// The full 40-character commit SHA1 hash of the source code that was built.
    /// </summary>
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

    /// <summary>
    /// The UTC date of the commit that was HEAD when the project was built.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000L, global::System.DateTimeKind.Utc);
}
