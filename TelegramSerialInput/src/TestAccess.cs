// The tests drive the sources, providers and decoders directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
