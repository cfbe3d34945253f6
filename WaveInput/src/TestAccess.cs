// The tests drive the capture tasks, the settings and the config page directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
