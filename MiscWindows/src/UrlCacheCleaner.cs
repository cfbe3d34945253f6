/*
 * Empties the WinINet URL cache through P/Invoke: first the cache groups are enumerated and
 * deleted, then the cache entries are enumerated and deleted by their source URL. Each entry is
 * read into an unmanaged buffer whose size comes from a first call made without a buffer. The
 * buffer is grown whenever a later call reports it is too small, and it is copied into
 * CacheEntryInfo to reach the URL pointer. ClearUrlCache and PurgeUrlCache do the same job with
 * different loop and error handling, and both are static with no shared state.
 */
using System;
using System.Runtime.InteropServices;

sealed class UrlCacheCleaner {
    [DllImport("wininet",
        SetLastError = true,
        CharSet = CharSet.Auto,
        CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr FindFirstUrlCacheGroup(
        int dwFlags,
        int dwFilter,
        IntPtr lpSearchCondition,
        int dwSearchCondition,
        ref long lpGroupId,
        IntPtr lpReserved);

    [DllImport("wininet",
         SetLastError = true,
         CharSet = CharSet.Auto,
         CallingConvention = CallingConvention.StdCall)]
    public static extern bool FindNextUrlCacheGroup(
        IntPtr hFind,
        ref long lpGroupId,
        IntPtr lpReserved);

    [DllImport("wininet",
         SetLastError = true,
         CharSet = CharSet.Auto,
         CallingConvention = CallingConvention.StdCall)]
    public static extern bool DeleteUrlCacheGroup(
        long groupId,
        int dwFlags,
        IntPtr lpReserved);

    /// <summary>
    /// The entry search functions fill a caller-owned buffer whose size is passed in and out
    /// through the ref int; when the buffer is too small the call fails and writes the required
    /// size there.
    /// </summary>
    [DllImport("wininet",
         SetLastError = true,
         CharSet = CharSet.Auto,
         CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr FindFirstUrlCacheEntryA(
        [MarshalAs(UnmanagedType.LPTStr)] string lpszUrlSearchPattern,
        IntPtr lpFirstCacheEntryInfo,
        ref int lpdwFirstCacheEntryInfoBufferSize);

    [DllImport("wininet",
         SetLastError = true,
         CharSet = CharSet.Auto,
         CallingConvention = CallingConvention.StdCall)]
    public static extern bool FindNextUrlCacheEntryA(
        IntPtr hEnumHandle,
        IntPtr lpNextCacheEntryInfo,
        ref int lpdwNextCacheEntryInfoBufferSize);

    /// <summary>
    /// Takes the URL as a raw pointer, so the pointer read from the entry buffer is passed back
    /// without being marshaled to a managed string.
    /// </summary>
    [DllImport("wininet",
         SetLastError = true,
         CharSet = CharSet.Auto,
         CallingConvention = CallingConvention.StdCall)]
    public static extern bool DeleteUrlCacheEntryA(
        IntPtr lpszUrlName);

    /// <summary>
    /// Mirrors the native cache entry record field by field. Only SourceUrlName is read, and it is
    /// used for the delete before the next search call refills the buffer.
    /// </summary>
    public struct CacheEntryInfo {
        public uint StructSize;                 // DWORD dwStructSize;
        public IntPtr SourceUrlName;            // LPSTR lpszSourceUrlName;
        public IntPtr LocalFileName;            // LPSTR lpszLocalFileName;
        public uint EntryType;                  // DWORD CacheEntryType;
        public uint UseCount;                   // DWORD dwUseCount;
        public uint HitRate;                    // DWORD dwHitRate;
        public uint SizeLow;                    // DWORD dwSizeLow;
        public uint SizeHigh;                   // DWORD dwSizeHigh;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;  // FILETIME LastModifiedTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;        // FILETIME ExpireTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;    // FILETIME LastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;      // FILETIME LastSyncTime;
        public IntPtr HeaderInfo;               // LPSTR lpHeaderInfo;
        public uint HeaderInfoSize;             // DWORD dwHeaderInfoSize;
        public IntPtr FileExtension;            // LPSTR lpszFileExtension;

        public UintUnion Union;
    }

    /// <summary>
    /// Both fields sit at offset 0, so Value and RawValue read and write the same four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UintUnion {
        [FieldOffset(0)]
        public uint Value;
        [FieldOffset(0)]
        public uint RawValue;
    }

    public static void ClearUrlCache() {
        IntPtr hEnumHandle;
        int nSizeofBuffer;
        int nAllocatedSize;
        IntPtr lpEntryInfo;
        bool boolResult;

        long nGroupId = 0;
        // The group search puts the first group id into nGroupId. The do-while deletes that group,
        // then asks for the next one until FindNextUrlCacheGroup returns false.
        hEnumHandle = FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref nGroupId, IntPtr.Zero);
        if (hEnumHandle != IntPtr.Zero) {
            do {
                // Passes flag value 2, the same value PurgeUrlCache uses.
                DeleteUrlCacheGroup(nGroupId, 0x2, IntPtr.Zero);
            } while (FindNextUrlCacheGroup(hEnumHandle, ref nGroupId, IntPtr.Zero));
        }

        nSizeofBuffer = 0;

        // First, Obtain the size of the first entry
        FindFirstUrlCacheEntryA(null, IntPtr.Zero, ref nSizeofBuffer);
        if (Marshal.GetLastWin32Error() == 122) // ERROR_INSUFFICIENT_BUFFER
        {
            // The size reported by the probe call is saved in nAllocatedSize, because every search
            // call overwrites nSizeofBuffer.
            nAllocatedSize = nSizeofBuffer;
            lpEntryInfo = Marshal.AllocHGlobal(nAllocatedSize);

            // Recall the function with valid arguments
            hEnumHandle = FindFirstUrlCacheEntryA(null, lpEntryInfo, ref nSizeofBuffer);
            if (hEnumHandle != IntPtr.Zero) {
                do {
                    CacheEntryInfo lpCacheEntry =
                       (CacheEntryInfo)Marshal.PtrToStructure(lpEntryInfo, typeof(CacheEntryInfo));

                    // Resets the in/out size to the real allocation before each next-entry call.
                    // For example, with 512 bytes allocated, a failure reporting 900 leads to a
                    // 900-byte buffer, and 900 is what later passes send.
                    nSizeofBuffer = nAllocatedSize;

                    // Delete the file from the cache
                    DeleteUrlCacheEntryA(lpCacheEntry.SourceUrlName);

                    // Rerun the search to catch the next file
                    boolResult = FindNextUrlCacheEntryA(hEnumHandle, lpEntryInfo, ref nSizeofBuffer);
                    if (!boolResult && Marshal.GetLastWin32Error() == 122) {
                        // This means that there was not enough buffer in the previous call
                        nAllocatedSize = nSizeofBuffer;
                        // ReAllocHGlobal may move the block, so the returned pointer replaces the
                        // old one for the retry and for the final free.
                        lpEntryInfo = Marshal.ReAllocHGlobal(lpEntryInfo, (IntPtr)nAllocatedSize);

                        // Take 2, only on the current file
                        boolResult = FindNextUrlCacheEntryA(hEnumHandle, lpEntryInfo, ref nSizeofBuffer);
                    }

                } while (boolResult);
            }

            // Freed once, after the loop stops because a next-entry call failed for another reason
            // or its retry failed.
            Marshal.FreeHGlobal(lpEntryInfo);
        }
    }

    public static void PurgeUrlCache() {
        IntPtr hEnumHandle;
        int nSizeofBuffer;
        IntPtr lpEntryInfo;
        int dwInitialBufferSize;
        long nGroupId = 0;
        bool boolResult;

        dwInitialBufferSize = 0;
        nSizeofBuffer = 0;
        lpEntryInfo = IntPtr.Zero;
        hEnumHandle = IntPtr.Zero;
        boolResult = false;

        hEnumHandle = FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref nGroupId, IntPtr.Zero);
        if (hEnumHandle != IntPtr.Zero) {
            // Returns from the whole method, so the entry pass below is skipped as well.
            if (259 == Marshal.GetLastWin32Error()) {
                // no more groups
                return;
            }
        }

        do {
            // Checks the last error left by the most recent P/Invoke call (the group search, a
            // delete or a next-group call); codes 259 and 2 end the group loop.
            if ((259 == Marshal.GetLastWin32Error())
               || (2 == Marshal.GetLastWin32Error())) {
                break;
            }

            boolResult = DeleteUrlCacheGroup(nGroupId, 0x0000000000000002, IntPtr.Zero);

            // The next group is fetched whenever deletion fails. After a successful deletion the
            // loop goes on with the same group id.
            if (!boolResult) {
                boolResult = FindNextUrlCacheGroup(hEnumHandle, ref nGroupId, IntPtr.Zero);
            }
        } while (boolResult || (259 != Marshal.GetLastWin32Error() && 2 != Marshal.GetLastWin32Error()));

        // A probe call without a buffer writes the required size into dwInitialBufferSize; a
        // failed search with error 259 means there is nothing to delete.
        hEnumHandle = FindFirstUrlCacheEntryA(null, IntPtr.Zero, ref dwInitialBufferSize);
        if (hEnumHandle == IntPtr.Zero && 259 == Marshal.GetLastWin32Error())
            return;

        // dwInitialBufferSize is the in/out size argument and is overwritten by each call, while
        // nSizeofBuffer keeps the size actually allocated.
        nSizeofBuffer = dwInitialBufferSize;
        lpEntryInfo = Marshal.AllocHGlobal(nSizeofBuffer);
        hEnumHandle = FindFirstUrlCacheEntryA(null, lpEntryInfo, ref dwInitialBufferSize);

        for (; ; ) {
            // The end check uses the last error left by the previous search or delete call, before
            // this entry's URL is used.
            CacheEntryInfo cacheEntryInfo = (CacheEntryInfo)Marshal.PtrToStructure(lpEntryInfo, typeof(CacheEntryInfo));
            if (259 == Marshal.GetLastWin32Error()) {
                break;
            }

            dwInitialBufferSize = nSizeofBuffer;

            // The search moves on only when deletion fails; after a successful delete, the next
            // pass reads the same buffer again.
            boolResult = DeleteUrlCacheEntryA(cacheEntryInfo.SourceUrlName);
            if (!boolResult)
                boolResult = FindNextUrlCacheEntryA(hEnumHandle, lpEntryInfo, ref dwInitialBufferSize);

            if (!boolResult && 259 == Marshal.GetLastWin32Error()) {
                break;
            }

            if (!boolResult) {
                // A failed next-entry call that reports more than is allocated means the buffer
                // was too small. It is grown to the reported size and the same entry is fetched
                // again; for example, 512 allocated and 900 reported gives a 900-byte buffer.
                if (dwInitialBufferSize > nSizeofBuffer) {
                    nSizeofBuffer = dwInitialBufferSize;

                    lpEntryInfo = Marshal.ReAllocHGlobal(lpEntryInfo, (IntPtr)nSizeofBuffer);

                    boolResult = FindNextUrlCacheEntryA(hEnumHandle, lpEntryInfo, ref dwInitialBufferSize);
                }
            }
        }

        // A single free after the loop; since ReAllocHGlobal may have moved the block, the latest
        // pointer is the one freed.
        Marshal.FreeHGlobal(lpEntryInfo);
    }
}
