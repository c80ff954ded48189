namespace RenriLia.Http;

using System.CodeDom.Compiler;

/// <inheritdoc />
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {

	/// <summary>The version of the file in source control for this project.</summary>
	internal const string AssemblyFileVersion = "4.12.2.0";

	/// <summary>The version of the file in source control, plus a git commit hash and Cloud Build ID for this project.</summary>
	internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

	/// <summary>The build configuration for this project, such as Debug or Release.</summary>
	internal const string AssemblyConfiguration = "Release";

	/// <summary>The default namespace for types defined in this assembly.</summary>
	internal const string RootNamespace = "RenriLia.Http";

	/// <summary>The display title for this project.</summary>
	internal const string AssemblyTitle = "RenriLia.Http";

	/// <summary>The version of this assembly.</summary>
	internal const string AssemblyVersion = "4.12.2.0";

	/// <summary>The name of this assembly.</summary>
	internal const string AssemblyName = "RenriLia.Http";

	/// <summary>The version of commit in source control for this project.</summary>
	internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

	/// <summary>The date of the commit in source control for this project.</summary>
	internal static readonly System.DateTime GitCommitDate = new System.DateTime(639318142870000000L, System.DateTimeKind.Utc);

	/// <summary>
	/// A value indicating whether this is a prerelease build.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// A value indicating whether this is a public release build.
	/// Public release builds are built from release branches, with CI-enforced validation in the build pipeline on those branches.
	/// All other builds are either internal/dev builds (without an official version) or are unofficial public builds.
	/// </summary>
	internal const bool IsPublicRelease = false;
}
