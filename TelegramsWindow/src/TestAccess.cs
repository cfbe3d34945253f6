// The tests (tests/P010_TelegramsWindow) reach the windows, their rows and settings.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
