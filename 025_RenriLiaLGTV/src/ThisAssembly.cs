using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable

/// <summary>
/// The ThisAssembly API.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>
    /// The version for this assembly according to NuGet.
    /// </summary>
	internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

	/// <summary>
    /// The version for this assembly according to .NET.
    /// </summary>
	internal const string AssemblyVersion = "4.12.2.0";

	/// <summary>
    /// The file version for this assembly according to .NET.
    /// </summary>
	internal const string AssemblyFileVersion = "4.12.2.0";

	/// <summary>
    /// The title of this assembly.
    /// </summary>
	internal const string AssemblyTitle = "RenriLia.LGTV";

	/// <summary>
    /// The name of this assembly.
    /// </summary>
	internal const string AssemblyName = "RenriLia.LGTV";

	/// <summary>
    /// The base namespace of this assembly.
    /// </summary>
	internal const string RootNamespace = "RenriLia.LGTV";

	/// <summary>
    /// The build configuration (e.g. Debug or Release).
    /// </summary>
	internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// A boolean value that indicates whether the git repo is configured with the 'nbgv tag' command to tag the main branch.
    /// </summary>
	internal const bool IsPublicRelease = false;

    /// <summary>
    /// A boolean value indicating whether this build is from a pre-release commit.
    /// </summary>
    /// <remarks>
    /// This value may incorrectly indicate false when running in Azure Pipelines for a PR verification build.
    ///
    /// For more reliable behavior from builds running in public CI: at compile time, either set PublicRelease = true in the project to enable NBGV_IsPublicRelease when your public nuget release branch will always have everything be a public release, or consider making this value <see langword="public"/> and setting this value at execution time via <c>SetNBGVVariable script in Azure Pipelines</c> after the main branch is finalized.
    /// </remarks>
	internal const bool IsPrerelease = false;

    /// <summary>
    /// The git commit ID.
    /// </summary>
	internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

	/// <summary>
    /// The git commit date in UTC.
    /// </summary>
	internal static readonly System.DateTime GitCommitDate = new System.DateTime(639318142870000000L, System.DateTimeKind.Utc);
}
