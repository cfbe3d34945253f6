/*
 * Error dialogs that first write a Debug-level log entry and then show an OK-only box with an
 * error icon through BosMonMessageBox. The exception overloads log the whole exception but display
 * only its Message, and the string overloads log the text with a "Message: " prefix.
 */
using System;
using System.Windows.Forms;

using BosMon.Log;

namespace BosMon.Gui
{
    public static class BosMonErrorBox
    {
        public static DialogResult Show(Exception ex)
        {
            // Source name is "BosMonErrorBos" here, so log filters on "BosMonErrorBox" miss
            // exception entries.
            BosMonLog.WriteException(LogSeverity.Debug, "Core", "BosMonErrorBos", ex);
            return BosMonMessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static DialogResult Show(Exception ex, string caption)
        {
            BosMonLog.WriteException(LogSeverity.Debug, "Core", "BosMonErrorBos", caption, ex);
            return BosMonMessageBox.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Without a caption the dialog title is the fixed "Fehler".
        /// </summary>
        public static DialogResult Show(string message)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, "Core", "BosMonErrorBox", "Message: " + message);
            return BosMonMessageBox.Show(message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static DialogResult Show(string message, string caption)
        {
            BosMonLog.WriteLine(LogSeverity.Debug, "Core", "BosMonErrorBox", "Message: " + message);
            return BosMonMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
