// The tests drive the relay session and the settings page directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
