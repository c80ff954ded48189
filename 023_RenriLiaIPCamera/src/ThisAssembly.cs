namespace RenriLia.IPCamera;

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "4.12.2.0";
    internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
    internal const string AssemblyName = "RenriLia.IPCamera";
    internal const string AssemblyTitle = "RenriLia.IPCamera";
    internal const string AssemblyVersion = "4.12.2.0";
    internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
    internal static readonly DateTime GitCommitDate = new DateTime(639318142870000000L, DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "RenriLia.IPCamera";
}
