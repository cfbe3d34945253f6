// The tests reach the controller, the alarm store and the editor.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
