// The tests (tests/P007_TetraInput) drive the session, sources and device past the licence gate.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
