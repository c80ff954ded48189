#pragma warning disable 1591
namespace RenriLia.UPSGeneric {
    using System;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.6.146.9529")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage()]
    internal static partial class ThisAssembly {
        /// <summary>
        /// Gets the UTC date of the last Git commit.
        /// </summary>
        internal static readonly System.DateTime GitCommitDate = new DateTime(639318142870000000L, DateTimeKind.Utc);
        /// <summary>
        /// Gets the git commit ID.
        /// </summary>
        internal const string GitCommitId = "a75cf1fc78559c2f7de6057bc4b26537da5fe7c1";
        /// <summary>
        /// Gets the simple name of the assembly.
        /// </summary>
        internal const string AssemblyName = "RenriLia.UPSGeneric";
        /// <summary>
        /// Gets the title of this assembly.
        /// </summary>
        internal const string AssemblyTitle = "RenriLia.UPSGeneric";
        /// <summary>
        /// Gets the value of the <c><see cref="RootNamespaceAttribute.RootNamespace"/></c> MSBuild property.
        /// </summary>
        internal const string RootNamespace = "RenriLia.UPSGeneric";
        /// <summary>
        /// Gets the value of the <c><see cref="AssemblyFileVersionAttribute.Version"/></c> MSBuild property.
        /// </summary>
        internal const string AssemblyFileVersion = "4.12.2.0";
        /// <summary>
        /// Gets the value of the <c><see cref="AssemblyInformationalVersionAttribute.InformationalVersion"/></c> MSBuild property.
        /// </summary>
        internal const string AssemblyInformationalVersion = "4.12.2+a75cf1fc78";
        /// <summary>
        /// Gets the value of the <c><see cref="AssemblyVersionAttribute.Version"/></c> MSBuild property.
        /// </summary>
        internal const string AssemblyVersion = "4.12.2.0";
        /// <summary>
        /// Gets the value of the <c><see cref="AssemblyConfigurationAttribute.Configuration"/></c> MSBuild property.
        /// </summary>
        internal const string AssemblyConfiguration = "Release";
        /// <summary>
        /// Gets a value indicating whether the <c>PublicRelease</c> MSBuild property is <c>true</c> or <c>false</c>.
        /// </summary>
        internal const bool IsPublicRelease = false;
        /// <summary>
        /// Gets a value indicating whether the <c>Prerelease</c> MSBuild property is set to a non-empty string or not.
        /// </summary>
        internal const bool IsPrerelease = false;
    }
}
#pragma warning restore 1591
