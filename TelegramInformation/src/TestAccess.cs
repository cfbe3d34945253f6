// The tests (tests/P018_TelegramInformation) reach the controller, providers and forms.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
