using System.CodeDom.Compiler;

/// <summary>
/// Provides programmatic access to version information of this assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly
{
    /// <summary>
    /// The build configuration.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The file version of the assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "4.12.2.0";

    /// <summary>
    /// The version number for the project for this build with additional build metadata.
    /// </summary>
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

    /// <summary>
    /// The simple name of the project being built.
    /// </summary>
    internal const string AssemblyName = "RenriLia.SBus";

    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "RenriLia.SBus";

    /// <summary>
    /// The version number for the assembly itself, in Major.Minor.Build.Revision format.
    /// </summary>
    internal const string AssemblyVersion = "4.12.2.0";

    /// <summary>
    /// The full 40-character SHA1 Git commit ID.
    /// </summary>
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

    /// <summary>
    /// The commit date.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether this is a prerelease version.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The default namespace of the project; if one is defined.
    /// </summary>
    internal const string RootNamespace = "RenriLia.SBus";

    /// <summary>
    /// A value indicating whether this is a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
