// The tests reach the controller, the popup window, the ticker and the config page.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
