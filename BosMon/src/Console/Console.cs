using System;
using System.Data.Common;

namespace BosMon.Console
{
  /// <summary>
  /// A console method. All return values must be in English language.
  /// </summary>
  /// <param name="arguments">Arguments given by the user.</param>
  /// <returns>The result message of the method.</returns>
  public delegate string ConsoleMethodDelegate( string[] arguments );

  /// <summary>
  /// Event handler which is raised when a result of a console method is available.
  /// </summary>
  public delegate void ConsoleResultEventHandler( object sender, ConsoleResultEventArgs args );
}
