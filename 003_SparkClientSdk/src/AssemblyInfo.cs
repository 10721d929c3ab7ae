using System.Reflection;
using System.Runtime.InteropServices;
using System.Resources;

[assembly: ComVisible(false)]

[assembly: AssemblyCompany("Example Vendor")]
[assembly: AssemblyProduct("Spark.Client.Sdk")]
[assembly: AssemblyCopyright("Copyright ©  2011,2012")]
[assembly: AssemblyTrademark("")]

[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("1.0.20066.10001")]
