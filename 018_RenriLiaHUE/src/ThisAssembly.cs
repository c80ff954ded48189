using System;
using System.Reflection;
using System.CodeDom.Compiler;

/// <summary>
/// Provides programmatic access to property values captured at build time.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
	
	/// <summary>
	/// The version number for this assembly.
	/// </summary>
	internal const string AssemblyVersion = "4.12.2.0";
	
	/// <summary>
	/// The date and time (in UTC) that the current version was built.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000L, global::System.DateTimeKind.Utc);
	
	/// <summary>
	/// The ID of the Git commit that produced this build.
	/// </summary>
	internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
	
	/// <summary>
	/// The informational version for this build.
	/// </summary>
	internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
	
	/// <summary>
	/// The file version for this build.
	/// </summary>
	internal const string AssemblyFileVersion = "4.12.2.0";
	
	/// <summary>
	/// The configuration used to build this assembly (e.g. "Debug" or "Release").
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
	
	/// <summary>
	/// The name of the assembly as defined in the project.
	/// </summary>
	internal const string AssemblyName = "RenriLia.HUE";
	
	internal const string AssemblyTitle = "RenriLia.HUE";
	
	internal const string RootNamespace = "RenriLia.HUE";
		
	/// <summary>
	/// A flag indicating whether this build is from a release branch.
	/// </summary>
	internal const bool IsPublicRelease = false;
		
	/// <summary>
	/// A flag indicating whether this build is a prerelease.
	/// </summary>
	internal const bool IsPrerelease = false;
}
