using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EP.Tests")]
