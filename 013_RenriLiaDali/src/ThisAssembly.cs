namespace RenriLia.Dali;

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "4.12.2.0";
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
    internal const string AssemblyName = "RenriLia.Dali";
    internal const string AssemblyTitle = "RenriLia.Dali";
    internal const string AssemblyVersion = "4.12.2.0";
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(639318142870000000L, System.DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "RenriLia.Dali";
}
