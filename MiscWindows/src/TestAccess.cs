// The tests drive the windows and actions through their internals.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
