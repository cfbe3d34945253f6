// The tests reach the plug-in's context, processor and dialogs.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
