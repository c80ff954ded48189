namespace RenriLia.UPS;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly {
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "4.12.2.0";
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
    internal const string AssemblyName = "RenriLia.UPS";
    internal const string AssemblyTitle = "RenriLia.UPS";
    internal const string AssemblyVersion = "4.12.2.0";
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639318142870000000, global::System.DateTimeKind.Utc);
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "RenriLia.UPS";
}
