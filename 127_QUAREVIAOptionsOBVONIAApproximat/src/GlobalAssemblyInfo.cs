using System.Reflection;
using System.Resources;

#region Default assembly info
[assembly: AssemblyProduct("QUAREVIA MDX")]
[assembly: AssemblyInformationalVersion("8.20.4010.0")]
[assembly: AssemblyTrademark("QUAREVIA")]
[assembly: AssemblyCompany("QUAREVIA, Inc.")]

[assembly: AssemblyFileVersion("8.20.6348.0")]
[assembly: NeutralResourcesLanguageAttribute("en-US")]

#endregion
