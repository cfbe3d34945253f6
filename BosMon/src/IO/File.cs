using BosMon.Exceptions;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BosMon.IO
{
    /// <summary>
    /// Extra file operations.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// Opens a binary file, reads the contents of the file into a byte array,
        /// and then closes the file.
        /// </summary>
        /// <param name="path"> The file to open for reading. </param>
        /// <param name="cancellationToken"> Cancellation token. </param>
        /// <returns> A byte array containing the contents of the file. </returns>
        /// <exception cref="IOException"> The file is larger than 2 GB. </exception>
        /// <exception cref="BosMonIOException"> The end of the file was reached
        /// before the expected size was read. </exception>
        public static async Task<byte[]> ReadAllBytesAsync(string path,
            CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // A buffer size of 1 turns off FileStream's own buffering, which would only add a copy
            // since the whole file goes into one array. Asynchronous makes ReadAsync use
            // overlapped IO.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read,
                FileShare.Read, bufferSize: 1,
                options: FileOptions.Asynchronous | FileOptions.SequentialScan))
            {
                long lenlong = fs.Length;
                // The result array is indexed by int, so larger files cannot be returned.
                if (lenlong > int.MaxValue)
                {
                    throw new IOException("File >2GB");
                }
                int len = (int)lenlong;
                var bytes = new byte[len];
                int i = 0;
                while (i < len)
                {
                    // ReadAsync may return fewer bytes than requested, so reading repeats until
                    // len bytes are in.
                    var read = await fs.ReadAsync(bytes, i, len - i, cancellationToken)
                        .ConfigureAwait(false);
                    // A 0 before len means the file shrank after Length was taken. An empty file
                    // skips the loop and returns an empty array.
                    if (read == 0)
                    {
                        throw new BosMonIOException("End of file");
                    }
                    i += read;
                }
                return bytes;
            }
        }
    }
}
