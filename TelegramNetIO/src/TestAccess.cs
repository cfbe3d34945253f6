// The tests (tests/P024_TelegramNetIO) drive the inputs, pages and dialogs of the part.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
