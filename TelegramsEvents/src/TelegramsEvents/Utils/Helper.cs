using System;

namespace TelegramsEvents.Utils
{
    /// <summary>
    /// Helpers of the actions that start programs.
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        /// Splits a command line into the program (quoted where it holds spaces) and the rest: { program, arguments }.
        /// </summary>
        public static string[] SplitCommandLine(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            int end = line.StartsWith("\"") ? line.IndexOf('"', 1) : line.IndexOf(' ');
            if (end < 0)
                return new[] { line.Trim('"'), "" };
            return new[] { line.Substring(0, end + (line[0] == '"' ? 1 : 0)).Trim('"'), line.Substring(end + 1).Trim() };
        }
    }
}
