using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Republisher")]
[assembly: InternalsVisibleTo("Zallavio.Search.Tests")]
