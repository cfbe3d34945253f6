// The tests (tests/P022_TetraUI) drive the plug-in's windows and dialogs.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
