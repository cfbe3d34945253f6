// The tests reach the position processor's layers and the config page's controls (internal classes of the plug-in).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
