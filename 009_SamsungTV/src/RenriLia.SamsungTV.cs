using System;
using System.Reflection;
#pragma warning disable 1591

/// <summary>
/// Generated build metadata; it is regenerated on each build, so edits here do not persist.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly
{
	/// <summary>
	/// The version of the file describing this assembly.
	/// </summary>
	internal const string AssemblyFileVersion = "4.12.2.0";
	/// <summary>
	/// The version of the file describing this assembly.
	/// </summary>
	internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
	/// <summary>
	/// The title of this assembly.
	/// </summary>
	internal const string AssemblyTitle = "RenriLia.SamsungTV";
	/// <summary>
	/// The version of this assembly.
	/// </summary>
	internal const string AssemblyVersion = "4.12.2.0";
	/// <summary>
	/// The commit hash used to build this assembly.
	/// </summary>
	internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
	/// <summary>
	/// The date of the commit used to build this assembly.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new(639318142870000000L, global::System.DateTimeKind.Utc);
	/// <summary>
	/// The name of the root project used to build this assembly.
	/// </summary>
	internal const string RootNamespace = "RenriLia.SamsungTV";
	/// <summary>
	/// The name of the assembly.
	/// </summary>
	internal const string AssemblyName = "RenriLia.SamsungTV";
	/// <summary>
	/// The configuration of the assembly.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
	/// <summary>
	/// Whether the assembly is a public release or not.
	/// </summary>
	internal const bool IsPublicRelease = false;
	/// <summary>
	/// Whether the version is a prerelease.
	/// </summary>
	internal const bool IsPrerelease = false;
}
