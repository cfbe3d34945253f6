using System.Runtime.CompilerServices;

// the tests (tests/P013_WeatherInformation) drive the plug-in's internal classes
[assembly: InternalsVisibleTo("Tests")]
