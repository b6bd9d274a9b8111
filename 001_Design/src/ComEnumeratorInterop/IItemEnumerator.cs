namespace ComEnumeratorInterop {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [Guid("148BD528-A2AB-11CE-B11F-00AA00530503"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity()]
    interface IItemEnumerator
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int FetchNext([In()] UInt32 count, [Out()] out IntPtr items, [Out()] out UInt32 fetched);

        void SkipItems([In()] UInt32 count);

        void Reset();

        [return: MarshalAs(UnmanagedType.Interface)]
        IItemEnumerator Clone();
    }
}
