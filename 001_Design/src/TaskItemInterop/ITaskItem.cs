namespace TaskItemInterop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    [Guid("148BD52B-A2AB-11CE-B11F-00AA00530503")]
    [SuppressUnmanagedCodeSecurity()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ITaskItem
    {
        void ReadInfo([In()]
                        [Out()]
                        [MarshalAs(UnmanagedType.Struct)] ref TaskInfoInterop.TaskInfo info);

        [return: MarshalAs(UnmanagedType.Struct)]
        TaskInfoInterop.TaskInfo GetTaskInfo();

        NativeStringInterop.NativeString GetOwner();
    }
}
