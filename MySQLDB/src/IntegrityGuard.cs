/*
 * Derives a 64-bit seed from this assembly's name, its public key token and metadata tokens of its
 * own nested types, keeps it encrypted in a TeaCipher instance, and uses it to XOR byte buffers in
 * place. ComputeSeed decrypts the cached value and builds and hashes the input bytes only when
 * that value is 0, which is what the cipher holds right after construction. XorWithSeed turns the
 * seed into an 8-byte key stream, so applying it twice to the same buffer restores the buffer.
 * Each entry point first checks the calling assembly and a stack frame, and returns 0, returns a
 * fixed constant or does nothing when that check fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class IntegrityGuard {
    /// <summary>
    /// Shared by all threads; ComputeSeed locks on it, so the cache check and the Encrypt of a new
    /// seed happen as one step.
    /// </summary>
    private static TeaCipher cipher = new TeaCipher();

    /// <summary>
    /// NoInlining keeps this method as its own stack frame, which IsCallerInAssembly relies on when
    /// it reads frame 3 to find who called here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeSeed() {
        // A failed check returns 0, the same value that marks an uncomputed seed.
        if (Assembly.GetCallingAssembly() != typeof(IntegrityGuard).Assembly || !IsTrustedCaller()) return 0;

        lock (cipher) {
            long seed = cipher.Decrypt();
            // A seed of 0 means none is cached yet; a hash that happened to end as 0 would be
            // treated the same way and rebuilt on every call.
            if (seed == 0) {
                Assembly assembly = Assembly.GetExecutingAssembly();
                List<byte> data = new List<byte>();
                AssemblyName name;
                // If GetName throws, the name is rebuilt by parsing FullName instead.
                try {
                    name = assembly.GetName();
                } catch {
                    name = new AssemblyName(assembly.FullName);
                }
                byte[] token = name.GetPublicKeyToken();
                // An empty token is treated like null, so it adds no bytes.
                if (token != null && token.Length == 0) token = null;
                if (token != null) data.AddRange(token);
                data.AddRange(Encoding.Unicode.GetBytes(name.Name));
                // Both values come only from metadata tokens and fixed constants, so they repeat
                // across runs of the same assembly.
                int typeToken = GetToken(typeof(IntegrityGuard)), key = AdKeyDeriver.DeriveAdKey();
                // The two ints are interleaved, not appended: type token byte 1, key byte 0, type
                // token byte 3, key byte 1, type token byte 2, key byte 2, type token byte 0, key
                // byte 3. Changing this order changes every seed.
                data.Add((byte)(typeToken >> 8));
                data.Add((byte)key);
                data.Add((byte)(typeToken >> 24));
                data.Add((byte)(key >> 8));
                data.Add((byte)(typeToken >> 16));
                data.Add((byte)(key >> 16));
                data.Add((byte)typeToken);
                data.Add((byte)(key >> 24));

                int count = data.Count;
                ulong hash = 0;
                // Each byte is added into a 64-bit hash and mixed with shift-add and shift-xor
                // steps that wrap on overflow; each input byte is cleared once it has been used.
                for (int i = 0; i != count; i++) {
                    hash += data[i];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    data[i] = 0;
                }
                // Closing mix steps spread the influence of the last bytes across all 64 bits
                // before the fixed XOR.
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                seed = (long)hash;
                seed ^= 3164881426288092757L;
                // Stores the result encrypted, so later calls take the cached path.
                cipher.Encrypt(seed);
            }
            return seed;
        }
    }

    /// <summary>
    /// Called from here, ComputeSeed's own stack check sees this method as the frame-3 caller,
    /// which passes because it is in this assembly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void XorWithSeed(byte[] data) {
        if (Assembly.GetCallingAssembly() != typeof(IntegrityGuard).Assembly || !IsTrustedCaller()) return;

        long seed = ComputeSeed();
        // The key uses the seed's bytes 0, 5, 7, 6, 4, 3, 2, 1, in that order.
        byte[] key = { (byte)seed, (byte)(seed >> 40), (byte)(seed >> 56), (byte)(seed >> 48), (byte)(seed >> 32), (byte)(seed >> 24), (byte)(seed >> 16), (byte)(seed >> 8) };

        // Each byte is XORed with key[i mod 8] plus i, truncated to a byte; for i = 9 the mask is
        // (key[1] + 9) & 0xFF. A null buffer throws at data.Length after the seed has been
        // computed.
        for (int length = data.Length, i = 0; i != length; i++) data[i] ^= (byte)(key[i & 7] + i);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller() => IsCallerInAssembly();

    /// <summary>
    /// Frame 0 is this method, 1 is IsTrustedCaller, 2 the guarded method and 3 that method's
    /// caller, so every guarded method must call through IsTrustedCaller to keep this depth. A
    /// missing frame, a RuntimeMethodHandle frame or a type from another assembly fails.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCallerInAssembly() {
        StackTrace trace = new StackTrace();
        StackFrame frame = trace.GetFrame(3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        Type type = (method == null) ? null : method.DeclaringType;
        if (type == typeof(RuntimeMethodHandle)) return false;
        if (type == null) return false;
        if (type.Assembly != typeof(IntegrityGuard).Assembly) return false;
        return true;
    }

    private static int GetToken(Type type) => type.MetadataToken;

    /// <summary>
    /// The nested derivers call each other in a fixed chain, AdKey to TypeKey to SeedFactory to
    /// ModuleKey to TypeSeed to ChainSeed, with no cycle; ChainSeed uses only tokens, and adding or
    /// reordering nested types can shift those tokens and so every derived key.
    /// </summary>
    private sealed class SeedFactory {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeed() => MixFunctions.MixStepB(MixFunctions.MixStepB(ModuleKeyDeriver.DeriveModuleKey(), MixFunctions.MixStepA(GetToken(typeof(SeedFactory)), TypeSeedDeriver.DeriveTypeSeed())), GetToken(typeof(TypeKeyDeriver)));
    }

    /// <summary>
    /// These mixes are reused in different nestings below, so changing any one of them changes
    /// every derived key.
    /// </summary>
    private static class MixFunctions {
        internal static int MixStepA(int left, int right) => left ^ (right - 426085146);

        internal static int MixStepB(int left, int right) => (left - 1472609715) ^ (right + 591608421);

        internal static int MixStepC(int left, int right) => left ^ ((right - 729822055) ^ (left - right));
    }

    private sealed class ChainSeedDeriver {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveChainSeed() => MixFunctions.MixStepC(GetToken(typeof(ChainSeedDeriver)), MixFunctions.MixStepA(GetToken(typeof(AdKeyDeriver)), MixFunctions.MixStepB(GetToken(typeof(TypeSeedDeriver)), MixFunctions.MixStepC(GetToken(typeof(ModuleKeyDeriver)), MixFunctions.MixStepA(GetToken(typeof(SeedFactory)), GetToken(typeof(TypeKeyDeriver)))))));
    }

    private sealed class TypeSeedDeriver {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveTypeSeed() => MixFunctions.MixStepA(GetToken(typeof(ModuleKeyDeriver)), GetToken(typeof(ChainSeedDeriver)) ^ MixFunctions.MixStepB(GetToken(typeof(TypeSeedDeriver)), MixFunctions.MixStepC(GetToken(typeof(TypeKeyDeriver)), ChainSeedDeriver.DeriveChainSeed())));
    }

    private sealed class ModuleKeyDeriver {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveModuleKey() => MixFunctions.MixStepC(MixFunctions.MixStepA(TypeSeedDeriver.DeriveTypeSeed() ^ 527758446, GetToken(typeof(ChainSeedDeriver))), MixFunctions.MixStepB(GetToken(typeof(AdKeyDeriver)) ^ GetToken(typeof(TypeKeyDeriver)), 1598627120));
    }

    private sealed class TypeKeyDeriver {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveTypeKey() => MixFunctions.MixStepA(GetToken(typeof(TypeKeyDeriver)), MixFunctions.MixStepC(MixFunctions.MixStepB(GetToken(typeof(SeedFactory)), GetToken(typeof(AdKeyDeriver))), MixFunctions.MixStepC(GetToken(typeof(ModuleKeyDeriver)) ^ -2141318882, SeedFactory.ComputeSeed())));
    }

    /// <summary>
    /// Holds one 64-bit value as two encrypted ints, using 32 rounds and a 128-bit key; the
    /// constructor encrypts 0, so a new instance decrypts to 0.
    /// </summary>
    private sealed class TeaCipher {
        private const Int32 delta = unchecked((Int32)0x9E3779B9);
        private int low, high;

        internal TeaCipher() => Encrypt(0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Int64 Decrypt() {
            // Callers outside the assembly or failing the stack check get a fixed constant, not
            // the stored value.
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly) return 2918384L;
            if (!IsTrustedCaller()) return 2918384L;

            Int32[] key = new Int32[4] { 1990626259, -1073435728, -1443407901, -1471201237 };
            Int32 x = low, y = high, sum, i, round;
            UInt64 result;
            // The starting sum equals 32 × delta wrapped to 32 bits, the value Encrypt's sum
            // reaches, so these rounds undo Encrypt's in reverse; both methods must keep the same
            // key, delta and round count.
            for (sum = -957401312, round = 0; round != 32; round++) {
                y -= (x << 4 ^ x >> 5) + x ^ sum + key[sum >> 11 & 3];
                sum -= delta;
                x -= (y << 4 ^ y >> 5) + y ^ sum + key[sum & 3];
            }
            // Clears the local copy of the key after use.
            for (i = 0; i != 4; i++) key[i] = 0;
            result = (UInt64)y << 32;
            result |= (UInt32)x;
            return (Int64)result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encrypt(Int64 value) {
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly) return;
            if (!IsTrustedCaller()) return;

            Int32[] key = new Int32[4] { 1990626259, -1073435728, -1443407901, -1471201237 };
            Int32 x, y, sum, i, round;
            // The low 32 bits go to x and the high 32 bits to y, matching how Decrypt puts the
            // result back together.
            x = (Int32)value;
            y = (Int32)(value >> 32);
            sum = 0;
            for (round = 0; round != 32; round++) {
                x += (y << 4 ^ y >> 5) + y ^ sum + key[sum & 3];
                sum += delta;
                y += (x << 4 ^ x >> 5) + x ^ sum + key[sum >> 11 & 3];
            }
            for (i = 0; i != 4; i++) key[i] = 0;
            low = x;
            high = y;
        }
    }

    private sealed class AdKeyDeriver {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveAdKey() => MixFunctions.MixStepC(MixFunctions.MixStepB(GetToken(typeof(TypeSeedDeriver)), MixFunctions.MixStepC(GetToken(typeof(AdKeyDeriver)), GetToken(typeof(SeedFactory)))), TypeKeyDeriver.DeriveTypeKey());
    }
}
