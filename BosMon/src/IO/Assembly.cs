using System.IO;
using System.Reflection;
using BosMon.Exceptions;
using System.Text;
using System.Threading.Tasks;
using System.Threading;

namespace BosMon.IO
{
    /// <summary>
    /// Extra assembly operations.
    /// </summary>
    public static class Assembly
    {
        /// <summary>
        /// Gets an embedded resource of
        /// the assembly as a byte array.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <exception cref="BosMonArgumentNullException"> Argument
        /// <paramref name="name"/> is a null reference. </exception>
        /// <exception cref="BosMonArgumentException">
        /// Argument <paramref name="name"/> is invalid. </exception>
        /// <exception cref="BosMonNotFoundException"> The assembly doesn't contain
        /// resource with given <paramref name="name"/>. </exception>
        /// <returns> Resource as byte array. </returns>
        public static byte[] GetResourceAsByteArray(System.Reflection.Assembly assembly, string name)
        {
            try
            {
                // GetManifestResourceStream returns null for an unknown name instead of throwing,
                // hence the null check. Runtime errors are mapped below to BosMon exception types.
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                    {
                        throw new BosMonNotFoundException();
                    }
                    // The array is sized from the stream's Length. An empty resource gives an
                    // empty array.
                    var buf = new byte[stream.Length];
                    stream.Read(buf, 0, buf.Length);
                    return buf;
                }
            }
            catch (System.ArgumentNullException e)
            {
                // ArgumentNullException derives from ArgumentException, so its catch has to come
                // first; the compiler rejects the other order. Only the message is carried over,
                // not the inner exception.
                throw new BosMonArgumentNullException(e.Message);
            }
            catch (System.ArgumentException e)
            {
                throw new BosMonArgumentException(e.Message);
            }
            catch (System.IO.FileNotFoundException e)
            {
                // Mapped to the same type as a null stream, so callers see one exception type for
                // a missing resource.
                throw new BosMonNotFoundException(e.Message);
            }
            catch (System.IO.FileLoadException e)
            {
                throw new BosMonIOException(e.Message);
            }
            catch (System.BadImageFormatException e)
            {
                throw new BosMonIOException(e.Message);
            }
        }

        /// <summary>
        /// Gets an embedded resource of assembly as a string.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="encoding"> Encoding. </param>
        /// <exception cref="BosMonArgumentNullException"> Argument
        /// <paramref name="name"/> is a null reference. </exception>
        /// <exception cref="BosMonArgumentException">
        /// Argument <paramref name="name"/> is invalid. </exception>
        /// <exception cref="BosMonNotFoundException"> The assembly
        /// doesn't contain resource with given <paramref name="name"/>. </exception>
        /// <returns> Resource as string. </returns>
        public static string GetResourceAsString(System.Reflection.Assembly assembly,
            string name, Encoding encoding)
        {
            return Decode(GetResourceAsByteArray(assembly, name), encoding);
        }

        /// <summary>
        /// Tries to get an embedded resource of
        /// the assembly as a byte array.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="buf"> Resource if found, <c>null</c> if not found. </param>
        /// <returns> True if the resource was found, false otherwise.
        /// </returns>
        public static bool TryGetResourceAsByteArray(System.Reflection.Assembly assembly,
            string name, out byte[] buf)
        {
            // buf is null on every false return.
            buf = null;
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                    {
                        return false;
                    }
                    buf = new byte[stream.Length];
                    stream.Read(buf, 0, buf.Length);
                    return true;
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // Only a missing file becomes false. Argument and load errors propagate as the
                // runtime's own exception types, not BosMon ones.
                return false;
            }
        }

        /// <summary>
        /// Asynchronously gets an embedded resource of the assembly as a byte array.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="ct"> Cancellation token. </param>
        /// <returns> Resource as byte array, or <c>null</c> if resource not found.</returns>
        public static async Task<byte[]> GetResourceAsByteArrayAsync(System.Reflection.Assembly assembly,
            string name, CancellationToken ct)
        {
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                    {
                        // Unlike GetResourceAsByteArray, a missing resource gives null instead of
                        // an exception.
                        return null;
                    }
                    var buf = new byte[stream.Length];
                    await stream.ReadAsync(buf, 0, buf.Length).ConfigureAwait(false);
                    return buf;
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Tries to get an embedded resource of
        /// assembly as a string.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="text"> Resource as string or <c>null</c> if not found. </param>
        /// <returns> True if the resource was found, false otherwise. </returns>
        public static bool TryGetResourceAsString(System.Reflection.Assembly assembly,
            string name, out string text)
        {
            // UTF-8 is the default here, while GetResourceAsString always takes an explicit
            // encoding.
            return TryGetResourceAsString(assembly, name, Encoding.UTF8, out text);
        }


        /// <summary>
        /// Tries to get an embedded resource of
        /// assembly as a string.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="encoding"> Encoding. </param>
        /// <param name="text"> Resource as string or <c>null</c> if not found. </param>
        /// <returns> True if the resource was found, false otherwise. </returns>
        public static bool TryGetResourceAsString(System.Reflection.Assembly assembly,
            string name, Encoding encoding, out string text)
        {
            // Checked before the lookup, so a null encoding throws even when the resource is
            // missing.
            if (encoding == null)
            {
                throw new BosMonArgumentNullException("encoding must not be null.");
            }
            text = null;
            if (!TryGetResourceAsByteArray(assembly, name, out byte[] buf))
            {
                return false;
            }
            text = Decode(buf, encoding);
            return true;
        }

        /// <summary>
        /// Asynchronously gets an embedded resource of the assembly as a string.
        /// </summary>
        /// <param name="assembly"> Assembly. </param>
        /// <param name="name"> Resource name. </param>
        /// <param name="encoding"> Encoding. </param>
        /// <param name="ct"> Cancellation token. </param>
        /// <returns> Resource as string, or <c>null</c> if resource not found.</returns>
        public static async Task<string> GetResourceAsStringAsync(
            System.Reflection.Assembly assembly, string name, Encoding encoding, CancellationToken ct)
        {
            var buf = await GetResourceAsByteArrayAsync(assembly, name, ct)
                .ConfigureAwait(false);
            // Null passes through, so callers can tell a missing resource from an empty one, which
            // decodes to "".
            return buf != null ? Decode(buf, encoding) : null;
        }

        private static string Decode(byte[] buf, Encoding encoding)
        {
            var str = encoding.GetString(buf);
            // Remove byte order mark (BOM), if any
            return str.Length > 0 && str[0] == '\uFEFF' ? str.Substring(1) : str;
        }
    }
}
