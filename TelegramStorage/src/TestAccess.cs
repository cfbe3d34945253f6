// The tests (tests/P021_TelegramStorage) drive the config pages and the monitor.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
