namespace RenriLia.SMA;

using System.CodeDom.Compiler;

/// <summary>
/// Exposes assembly information that MSBuild gathered into constants for source generation.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static partial class ThisAssembly
{
    /// <summary>
    /// The name and version of this assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

    /// <inheritdoc cref="System.Reflection.AssemblyConfigurationAttribute.Configuration" />
    internal const string AssemblyConfiguration = "Release";

    /// <inheritdoc cref="System.Reflection.AssemblyFileVersionAttribute.Version" />
    internal const string AssemblyFileVersion = "4.12.2.0";

    /// <inheritdoc cref="System.Reflection.AssemblyVersionAttribute.Version" />
    internal const string AssemblyVersion = "4.12.2.0";

    /// <summary>
    /// Whether the assembly is a prerelease version of the assembly.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Whether the assembly was built as a public release.
    /// </summary>
    internal const bool IsPublicRelease = false;
}
