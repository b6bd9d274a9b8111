namespace NativeStringInterop
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout keeps the single pointer at offset zero for the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NativeString
    {
        public IntPtr value;
    }
}
