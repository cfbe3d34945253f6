/*
 * Writes text lines, or bytes rendered as uppercase hex, to one file, each line optionally
 * preceded by a local timestamp and a prefix. Open must run before any write or Flush; GetWriter
 * enforces that and rejects use after Dispose. Close can be followed by another Open, while
 * Dispose is final.
 */
using System;
using System.IO;
using BosMon.Exceptions;

namespace BosMon.Log
{
    public class BosMonFileLogger : IDisposable {

        /// <summary>
        /// Public field read on every formatted line, so a change takes effect with the next write.
        /// </summary>
        public bool WithTimestamp = true;

        public bool Append { get; protected set; }

        public string Filename { get; protected set; }

        StreamWriter m_writer;

        bool m_isDisposed;


        public BosMonFileLogger(string filename, bool append) {

            this.Filename = filename ?? throw new BosMonArgumentNullException("filename");
            this.Append = append;

        }

        /// <summary>
        /// Each entry packs the two hex characters of one byte value: the first in the low 16 bits,
        /// the second in the high 16. For 0xAB, "AB" gives 0x41 + (0x42 &lt;&lt; 16).
        /// </summary>
        private static readonly uint[] m_lookup32 = CreateLookup32();
        static uint[] CreateLookup32() {
            uint[] result = new uint[256];

            for (int i = 0; i < 256; i++) {
                string s = i.ToString("X2");

                result[i] = ((uint)s[0]) + ((uint)s[1] << 16);
            }

            return result;
        }

        /// <summary>
        /// One table lookup per byte yields both output characters; for {0x0F, 0xA0} the result is
        /// "0FA0", two characters per byte with no separators.
        /// </summary>
        static string ByteArrayToHexViaLookup32(byte[] bytes) {
            uint[] lookup32 = m_lookup32;

            char[] result = new char[bytes.Length * 2];

            for (int i = 0; i < bytes.Length; i++) {
                uint val = lookup32[bytes[i]];

                result[2 * i] = (char)val;
                result[2 * i + 1] = (char)(val >> 16);
            }

            string res = new string(result);

            return res;
        }

        /// <summary>
        /// The timestamp uses DateTime.Now in the current culture's default format; a null or empty
        /// prefix adds nothing, not even the space.
        /// </summary>
        private string FormatLine(string prefix, string data) {

            string result = "";

            if (WithTimestamp) {
                DateTime now = DateTime.Now;
                result += now.ToString() + " ";
            }

            if (prefix != null && prefix.Length > 0) {
                result += prefix + " ";
            }

            result += data;

            return result;

        }

        public void WriteLine(string prefix, byte[] data) {
            WriteLine(prefix, ByteArrayToHexViaLookup32(data));
        }

        public void Flush() {
            GetWriter().Flush();
        }

        /// <summary>
        /// Both arguments must be non-null, but an empty prefix is allowed and is simply left out
        /// of the line.
        /// </summary>
        public void WriteLine(string prefix, string data) {

            if (data == null) {
                throw new BosMonArgumentNullException("data");
            }

            if (prefix == null) {
                throw new BosMonArgumentNullException("prefix");
            }

            GetWriter().WriteLine(FormatLine(prefix, data));

        }

        public void WriteLine(byte[] data) {
            
            WriteLine(ByteArrayToHexViaLookup32(data));
        }

        public void WriteLine(string data) {

            if (data == null) {
                throw new BosMonArgumentNullException("data");
            }

            GetWriter().WriteLine(FormatLine(null, data));

        }

        public void Open()
        {
            // FileShare.ReadWrite lets other processes read or write the file while it is open,
            // and AutoFlush pushes each line to the file without an explicit Flush.
            var stream = new FileStream(Filename, Append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

            m_writer = new StreamWriter(stream);
            m_writer.AutoFlush = true;
        }

        /// <summary>
        /// The field is cleared before disposing, so a second Close does nothing and later writes
        /// fail with InvalidOperationException until Open runs again.
        /// </summary>
        public void Close() {
            StreamWriter writer = m_writer;
            m_writer = null;

            writer?.Dispose();
        }

        private StreamWriter GetWriter() {

            if (m_isDisposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

            if (m_writer is null) {
                throw new InvalidOperationException("Logger is not open.");
            }

            return m_writer;
        }


        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Errors from closing are swallowed, so disposal always marks the object disposed; the
        /// flag also makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool dispose)
        {
            if (m_isDisposed)
            {
                return;
            }

            if (dispose)
            {
                try
                {
                    Close();
                }
                catch (Exception)
                {
                }
            }

            m_isDisposed = true;
        }

        #endregion


    }
}
