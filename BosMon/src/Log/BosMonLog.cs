/*
 * Static front for one shared ILog instance: writes and severity changes go to it once it is set
 * and are silently dropped before that. Once assigned, the logger can be replaced but never
 * cleared, because null is rejected.
 */
using System;
using BosMon.Exceptions;

namespace BosMon.Log
{
    public static class BosMonLog {

        static ILog m_logger;

        public static ILog Logger {
            set {
                if (value == null) {
                    throw new BosMonArgumentNullException();
                }

                m_logger = value;
            }
            get {
                return m_logger;
            }
        }

        /// <summary>
        /// With no logger, setting is ignored and reading returns the enum's default value.
        /// </summary>
        public static LogSeverity Severity {
            set {
                if (m_logger != null) {
                    m_logger.Severity = value;
                }
            }

            get {
                if (m_logger != null) {
                    return m_logger.Severity;
                }
                return default(LogSeverity);
            }
        }

        public static void WriteLine(LogSeverity severity, string module, string method, string description) {
            if (m_logger != null) {
                m_logger.WriteLine(severity, module, method, description);
            }
        }

        /// <summary>
        /// Flattens the exception into one description of its string form, message and stack trace,
        /// then logs it like any other line.
        /// </summary>
        public static void WriteException(LogSeverity severity, string module, string method, Exception ex) {

            string description = "Error " + ex.ToString() + ", " + ex.Message + ": " + ex.StackTrace;

            WriteLine(severity, module, method, description);

        }

        public static void WriteException(LogSeverity severity, string module, string method, string description, Exception ex) {

            description = description + ", Error " + ex.ToString() + ", " + ex.Message + ": " + ex.StackTrace;

            WriteLine(severity, module, method, description);

        }

    }
}
