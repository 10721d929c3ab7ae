using System.Runtime.CompilerServices;

// The tests reach the command line's parameters and validation (internal to the client).
[assembly: InternalsVisibleTo("Spark.Tests")]
