using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides compile-time project/assembly metadata for the RenriLia.Fibaro project.
/// </summary>
[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
internal static class ThisAssembly
{

	/// <summary>
	/// The version of the assembly (file version).
	/// </summary>
	internal const string AssemblyFileVersion = "4.12.2.0";

	/// <summary>
	/// The informational version of the assembly.
	/// </summary>
	internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

	/// <summary>
	/// The build configuration (e.g. Debug/Release).
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>
	/// The assembly name.
	/// </summary>
	internal const string AssemblyName = "RenriLia.Fibaro";

	/// <summary>
	/// The assembly title.
	/// </summary>
	internal const string AssemblyTitle = ThisAssembly.AssemblyName;

	/// <summary>
	/// The version of the assembly (assembly version).
	/// </summary>
	internal const string AssemblyVersion = "4.12.2.0";

	/// <summary>
	/// The Git commit ID from which the assembly was built.
	/// </summary>
	internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

	/// <summary>
	/// The Git commit date (ISO-8601 - UTC) from which the assembly was built.
	/// </summary>
	internal static readonly DateTime GitCommitDate = new DateTime(639318142870000000L, DateTimeKind.Utc);

	/// <summary>
	/// The root namespace of the project.
	/// </summary>
	internal const string RootNamespace = "RenriLia.Fibaro";

	/// <summary>
	/// Indicates whether the project is in the prerelease channel.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Indicates whether the project is in the public release channel.
	/// </summary>
	internal const bool IsPublicRelease = false;
}
