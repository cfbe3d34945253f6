// The tests (tests/P017_FireboardConnector) drive the actions past the licence gate and set the server address.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
