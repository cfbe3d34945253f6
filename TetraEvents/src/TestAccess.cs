// The tests (tests/P001_TetraEvents) drive the action providers and their settings.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
