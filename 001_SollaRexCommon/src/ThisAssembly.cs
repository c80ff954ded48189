using System.Diagnostics.CodeAnalysis;

#pragma warning disable SA1300

/// <summary>
/// Getsassembly version and githash information for this assembly.
/// </summary>
[ExcludeFromCodeCoverage]
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
internal static class ThisAssembly
{
    /// <summary>
    /// The git commit ID of the repository when this assembly was built.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

    /// <summary>
    /// The UTC date of the git commit when this assembly was built.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The version of the assembly (excluding the Version label), when it was built.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

    /// <summary>
    /// The name of the assembly when it was built.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyName = "SollaRex";

    /// <summary>
    /// The title of the assembly when it was built.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyTitle = "SollaRex";

    /// <summary>
    /// The build configuration of the assembly.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The assembly product version.
    /// </summary>
    /// <remarks>
    /// This can include a '+' followed by build metadata so may not strictly qualify as a <see cref="global::System.Version"/> that the runtime understands (which only allows for a single optional integer in the revision position).
    /// </remarks>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyVersion = "4.12.2.0";

    /// <summary>
    /// The assembly file version, which differs from <see cref="global::System.Reflection.AssemblyVersionAttribute"/> in that it can be more precise than the major.minor.build.revision quartet allows, since the build component can include a git height.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string AssemblyFileVersion = "4.12.2.0";

    /// <summary>
    /// The root namespace for this project.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const string RootNamespace = "SollaRex";

    /// <summary>
    /// A value indicating whether this is a prerelease version.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const bool IsPrerelease = false;

    /// <summary>
    /// A value indicating whether this build was produced by an official build.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1623", Justification = "generated")]
    internal const bool IsPublicRelease = false;
}
