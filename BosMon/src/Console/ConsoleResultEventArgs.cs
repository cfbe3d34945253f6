using System;

namespace BosMon.Console
{
    /// <summary>
    /// Carries the result of a console method.
    /// </summary>
    public class ConsoleResultEventArgs : EventArgs
    {
        public ConsoleResult Result { get; }

        public ConsoleResultEventArgs(ConsoleResult result)
        {
            Result = result;
        }
    }
}
