using BosMon.Data;

using System;

namespace BosMon.Data
{
    /// <summary>
    /// Event arguments
    /// </summary>
    public class WarningEventArgs : EventArgs
    {
        /// <summary>
        ///     The arguments.
        /// </summary>
        public readonly Warnings.IWarning Warning;

        /// <summary>
        ///     Initializes a new instance of the <see cref="WarningEventArgs"/> class.
        /// </summary>
        /// <param name="warning">
        ///     The warning.
        /// </param>
        public WarningEventArgs(Warnings.IWarning warning)
        {
            // The warning is stored as given, without a null check.
            Warning = warning;
        }
    }
}
