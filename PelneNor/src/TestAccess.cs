// The tests drive the decoders, providers and controller directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
