// The tests drive the controller and its page directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
