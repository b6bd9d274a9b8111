[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Zallavio.Search.Tests")]
