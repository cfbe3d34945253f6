// The tests reach the host object, the template store and the dispatcher.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
