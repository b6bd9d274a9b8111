using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Republisher")]
