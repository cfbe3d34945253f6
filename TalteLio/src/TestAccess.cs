// The tests (tests/P005_TalteLio) drive the action settings, the connections dialog and the plug-in settings.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
