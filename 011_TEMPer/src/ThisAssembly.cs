#pragma warning disable
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Metadata about this assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the Git revision (typically a SHA-1 value) used to produce this build.
    /// If the working tree was dirty when it was built, this will be suffixed with a '+'.
    /// This value may be null if the local repository has no commits or could not be read. 
    /// </summary>
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

    /// <summary>
    /// Gets the date of the commit identfied by <see cref="GitCommitId"/>.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000L, global::System.DateTimeKind.Utc);
    /// <summary>
    /// The configuration of this build.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Informational version of the assembly, including the Git commit ID, and, if the build was in a dirty state, a '+' suffix.
    /// </summary>
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

    /// <summary>
    /// Gets the name of the project.
    /// </summary>
    internal const string AssemblyName = "RenriLia.TEMPer";

    /// <summary>
    /// Gets the title of the project.
    /// </summary>
    internal const string AssemblyTitle = "RenriLia.TEMPer";

    /// <summary>
    /// File version of the assembly, typically of the form 42.42.0.
    /// </summary>
    internal const string AssemblyFileVersion = "4.12.2.0";

    /// <summary>
    /// A version suitable for the AssemblyVersion attribute.
    /// </summary>
    internal const string AssemblyVersion = "4.12.2.0";

    /// <summary>
    /// The root namespace for all classes in this assembly.
    /// </summary>
    internal const string RootNamespace = "RenriLia.TEMPer";

    /// <summary>
    /// Indicates whether this build is flagged as a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// Indicates whether this build is flagged as a prerelease.
    /// </summary>
    internal const bool IsPrerelease = false;
}
