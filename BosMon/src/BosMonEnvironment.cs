/*
 * Maps the program's three folder paths to and from placeholder tokens, and finds data files
 * across the program and data folders. The three paths and the first-start flag are static
 * properties that can each be assigned only once, and every other member reads whatever they hold
 * at call time. UnExpandEnvironmentVariables turns an absolute path into token form by keeping the
 * longest configured folder that contains it. ExpandEnvironmentVariables reverses that and then
 * hands the rest to the process environment expansion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BosMon.Exceptions;
using BosMon.Utils;

namespace BosMon {
    public static class BosMonEnvironment {

        /// <summary>
        /// Bit values, so one argument can select several folders at once; GetDataFiles checks each
        /// bit separately.
        /// </summary>
        [Flags]
        public enum BosMonFolder
        {
            AppData = 0x1,
            AppExec = 0x2,
            BackupData = 0x4,
            /// <summary>The server's files: program folder, overridden from AppData.</summary>
            Server = AppData | AppExec,

        }

        private static string m_appDataPath;
        private static string m_appBackupDataPath;
        private static string m_appExecPath;
        /// <summary>
        /// Null means never assigned; IsFirstStart reads it as false and still allows its one
        /// write.
        /// </summary>
        private static bool? m_isFirstStart = null;

        /// <summary>
        /// Returns null for null input, and the input unchanged if no folder matches. The three
        /// calls share result and matchedLength, so a later, longer folder overrides an earlier
        /// match, while on equal length the earlier one (AppData) stays. Example: with AppDataPath
        /// "C:\Data", "C:\Data\x.cfg" becomes "%BOSMONAPPDATA%\x.cfg".
        /// </summary>
        public static string UnExpandEnvironmentVariables(string variable) {
            if (variable == null)
            {
                return null;
            }

            string result = variable;
            int matchedLength = 0;

            UnExpandFolder(variable, AppDataPath, "%BOSMONAPPDATA%", ref result, ref matchedLength);
            UnExpandFolder(variable, BackupDataPath, "%BOSMONBACKUPDATA%", ref result, ref matchedLength);
            UnExpandFolder(variable, AppExecPath, "%BOSMONAPPEXEC%", ref result, ref matchedLength);

            return result;
        }

        /// <summary>
        /// Skips unset folders and folders no longer than the best match so far; the strict
        /// comparison keeps the first of equal-length matches. Only folder.Length characters are
        /// cut, so the separator after the folder stays unless the folder itself ends with one.
        /// </summary>
        private static void UnExpandFolder(string path, string folder, string placeholder, ref string result, ref int matchedLength)
        {
            if (string.IsNullOrEmpty(folder) || folder.Length <= matchedLength || !IsInFolder(path, folder))
            {
                return;
            }

            result = placeholder + path.Substring(folder.Length);
            matchedLength = folder.Length;
        }

        /// <summary>
        /// Case-insensitive prefix test that also demands a path boundary, so "C:\Data" contains
        /// itself and "C:\Data\a" but not "C:\Database".
        /// </summary>
        private static bool IsInFolder(string path, string folder)
        {
            if (!path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return (path.Length == folder.Length || IsDirectorySeparator(path[folder.Length]) || IsDirectorySeparator(folder[folder.Length - 1]));
        }

        private static bool IsDirectorySeparator(char c)
        {
            return c == '\\' || c == '/';
        }

        /// <summary>
        /// Replaces the three tokens case-insensitively first, then lets
        /// Environment.ExpandEnvironmentVariables handle any remaining %NAME% tokens from the
        /// process environment.
        /// </summary>
        public static string ExpandEnvironmentVariables(string variable) {
            
                variable = Misc.Replace(variable, "%BOSMONAPPDATA%", AppDataPath, StringComparison.OrdinalIgnoreCase);
                    variable = Misc.Replace(variable, "%BOSMONBACKUPDATA%", BackupDataPath, StringComparison.OrdinalIgnoreCase);
                    variable = Misc.Replace(variable, "%BOSMONAPPEXEC%", AppExecPath, StringComparison.OrdinalIgnoreCase);
                variable = Environment.ExpandEnvironmentVariables(variable);

          
            return variable;
        }

        public static void SetEnvironmentVariable(string name, string value) {
          
                Environment.SetEnvironmentVariable(name, value);
            

        }

        /// <summary>
        /// The three program names are matched exactly and case-sensitively, without percent signs,
        /// and are answered from the properties rather than the process environment; every other
        /// name falls through to it.
        /// </summary>
        public static string GetEnvironmentVariable(string name) {
            if (name == "BOSMONAPPDATA") {
                    return AppDataPath;
                }
                if (name == "BOSMONAPPEXEC") {
                    return AppExecPath;
                }
                if (name == "BOSMONBACKUPDATA") {
                    return BackupDataPath;
                }
                return Environment.GetEnvironmentVariable(name);
        }

        /// <summary>
        /// Write-once flag: the first assignment sticks and any second one throws, even with the
        /// same value.
        /// </summary>
        public static bool IsFirstStart {
            get {
                if (!m_isFirstStart.HasValue) {
                    return false;
                }
                return m_isFirstStart.Value;
            }
            set {
                if (m_isFirstStart.HasValue) {
                    throw new BosMonArgumentException("write forbidden");
                }
                m_isFirstStart = value;
            }
        }

        /// <summary>
        /// Write-once: a second assignment throws even if the value is equal, and null or empty is
        /// rejected, so once set the path is never null again.
        /// </summary>
        public static string AppDataPath {
            get {
                return m_appDataPath;
            }
            set {
                if (m_appDataPath != null) {
                    throw new BosMonArgumentException("write forbidden");
                }
                if (string.IsNullOrEmpty(value)) {
                    throw new BosMonArgumentNullException();
                }
                m_appDataPath = value;
            }
        }

        public static string BackupDataPath {
            get {
                return m_appBackupDataPath;
            }
            set {
                if (m_appBackupDataPath != null) {
                    throw new BosMonArgumentException("write forbidden");
                }
                if (string.IsNullOrEmpty(value)) {
                    throw new BosMonArgumentNullException();
                }
                m_appBackupDataPath = value;
                
            }
        }

        public static string AppExecPath {
            get {
                return m_appExecPath;
            }
            set {
                if (m_appExecPath != null) {
                    throw new BosMonArgumentException("write forbidden");
                }
                if (string.IsNullOrEmpty(value)) {
                    throw new BosMonArgumentNullException();
                }
                m_appExecPath = value;
            }
        }

        /// <summary>
        /// Returns null, not an empty array, when nothing matches. Program-folder files are
        /// collected first; each data-folder file then removes at most one earlier entry with the
        /// same file name, compared case-insensitively, and is appended, so overridden files move
        /// to the end of the list.
        /// </summary>
        public static string[] GetDataFiles(BosMonFolder searchFolders, string directory, string pattern) {

            List<string> files = new List<string>();

            if ((searchFolders & BosMonFolder.AppExec) == BosMonFolder.AppExec) {

                string execDir = Path.Combine(AppExecPath, directory);

                if (Directory.Exists(execDir)) {
                    string[] execFiles = Directory.GetFiles(execDir, pattern);

                    files.AddRange(execFiles);
                }

            }

            if ((searchFolders & BosMonFolder.AppData) == BosMonFolder.AppData) {

                string appDataDir = Path.Combine(AppDataPath, directory);

                if (Directory.Exists(appDataDir)) {

                    string[] dataFiles = Directory.GetFiles(appDataDir, pattern);

                    // a file in AppData replaces a file of the same name already found in the program folder

                    foreach (string dataFile in dataFiles) {

                        foreach (string execFileTest in files) {

                            if (Path.GetFileName(dataFile).Equals(Path.GetFileName(execFileTest), StringComparison.OrdinalIgnoreCase)) {
                                files.Remove(execFileTest);
                                // Leaving the inner loop at once is required, since the list was
                                // just changed while it was being enumerated.
                                break;
                            }
                        }

                        files.Add(dataFile);

                    }

                }

            }

            if (files.Count == 0) {
                return null;
            }

            return files.ToArray();


        }



    }
}
