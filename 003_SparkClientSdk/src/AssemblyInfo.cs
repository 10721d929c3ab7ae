using System.Reflection;
using System.Runtime.InteropServices;
using System.Resources;
using System.Runtime.CompilerServices;

[assembly: ComVisible(false)]

[assembly: AssemblyCompany("Example Vendor")]
[assembly: AssemblyProduct("Spark.Client.Sdk")]
[assembly: AssemblyCopyright("Copyright ©  2011,2012")]
[assembly: AssemblyTrademark("")]

[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("1.0.20066.10001")]

// 002 and 014 use the SDK's internal extensions (Spark.Client.Sdk.Extensions); the tests reach the offline client.
[assembly: InternalsVisibleTo("Spark.Client")]
[assembly: InternalsVisibleTo("Spark.UserControls")]
[assembly: InternalsVisibleTo("Spark.Tests")]
