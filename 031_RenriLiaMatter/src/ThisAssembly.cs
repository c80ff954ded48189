[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// The .NET build configuration, e.g. "Debug", "Release".
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The file version.
    /// </summary>
    internal const string AssemblyFileVersion = "4.12.2.0";

    /// <summary>
    /// A semantic version.
    /// </summary>
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";

    /// <summary>
    /// The simple name of the project (without path or extension).
    /// </summary>
    internal const string AssemblyName = "RenriLia.Matter";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "RenriLia.Matter";

    /// <summary>
    /// The 4-part assembly version number.
    /// </summary>
    internal const string AssemblyVersion = "4.12.2.0";

    /// <summary>
    /// The git object name for the commit this was built from.
    /// </summary>
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";

    /// <summary>
    /// The date (UTC) of the HEAD commit for the repo at the time of build.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(639318142870000000, System.DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether the version contains a prerelease version component.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// A value indicating whether the current build is from a release branch.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The name of the project root namespace.
    /// </summary>
    internal const string RootNamespace = "RenriLia.Matter";
}
