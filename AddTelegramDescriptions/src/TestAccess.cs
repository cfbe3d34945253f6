// The tests (tests/P032_AddTelegramDescriptions) drive the descriptions window and its stores.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
