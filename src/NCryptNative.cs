/*
 * Declares the Windows CNG key storage calls used to open a storage provider, import a key blob
 * and encrypt with it, plus SafeHandle wrappers that free native objects. A caller opens the
 * provider first, passes that handle to NCryptImportKey, then passes the imported handle to
 * NCryptEncrypt. Each call returns a status code, and ThrowIfFailed turns any nonzero code into an
 * exception.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security;

static class NCryptNative
{
    #region Structures
    public struct CryptBufferHeader
    {
        public uint Flags;
        public int Version;
        public int BufferCount;
        public int Offset;
        public int Length;
        public int Capacity;
    }
    #endregion

    #region Handle
    [SecurityCritical]
    public sealed class SafeNCryptKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeNCryptKeyHandle() : base(true) { }

        /// <summary>
        /// Only a zero handle counts as invalid here, overriding the base check that also rejects
        /// minus one.
        /// </summary>
        public override bool IsInvalid
        {
            get
            {
                return base.handle == IntPtr.Zero;
            }
        }
        /// <summary>
        /// The release succeeds only when NCryptFreeObject reports a status of zero.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(this.handle) == 0;
        }
    }

    [SecurityCritical]
    public sealed class SafeNCryptProviderHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeNCryptProviderHandle() : base(true) { }

        public override bool IsInvalid
        {
            get
            {
                return base.handle == IntPtr.Zero;
            }
        }
        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(this.handle) == 0;
        }
    }
    #endregion

    #region PInvoke
    [DllImport("ncrypt.dll")]
    public static extern uint NCryptFreeObject(IntPtr hObject);

    /// <summary>
    /// Both byte arrays are passed as pointers to their first element, and pcbResult receives the
    /// number of bytes the call reports.
    /// </summary>
    [DllImport("ncrypt.dll")]
    public static extern uint NCryptEncrypt(
        SafeNCryptProviderHandle                hKey,
        [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput,
        int                                     cbInput,
        IntPtr                                  pPaddingInfo,
        [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput,
        int                                     cbOutput,
        out int                                 pcbResult,
        int                                     dwFlags
        );

    /// <summary>
    /// The blob type name is marshalled as a UTF-16 string because of the Unicode CharSet.
    /// </summary>
    [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
    public static extern uint NCryptImportKey(
        SafeNCryptKeyHandle handle,
        IntPtr     pParameter,
        string                  pszBlobType,
        IntPtr                  pKeyParams,
        out SafeNCryptProviderHandle hKey,
        [MarshalAs(UnmanagedType.LPArray)] byte[] pbData,
        int                     cbData,
        uint                    dwFlags);

    [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
    public static extern uint NCryptOpenStorageProvider(
            out SafeNCryptKeyHandle phProvider,
            string pszProviderName,
            uint dwFlags);
    #endregion

    #region Methods
    /// <summary>
    /// The message holds the raw status in decimal, so a failed call can be matched against its
    /// code.
    /// </summary>
    public static void ThrowIfFailed(uint err)
    {
        if (err != 0)
            throw new InvalidOperationException(err.ToString());
    }
    #endregion
}
