// The tests drive the servers of the plug-in directly (their URLs are hidden texts at the program start).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
