// The tests (tests/P004_Telegram) reach the part's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
