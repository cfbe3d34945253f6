// The tests (tests/P012_ResponseUI) drive the windows and pages of the part.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
