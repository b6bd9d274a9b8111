namespace TaskSchedulerInterop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    [Guid("148BD524-A2AB-11CE-B11F-00AA00530503")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SuppressUnmanagedCodeSecurity()]
    interface ITaskScheduler
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        TaskItemInterop.ITaskItem GetTaskAt(out UInt16 index);

        void SetPriority([In()] UInt16 value);

        [return: MarshalAs(UnmanagedType.U2)]
        UInt16 GetPriority();

        [return: MarshalAs(UnmanagedType.Interface)]
        TaskItemInterop.ITaskItem GetTaskByIndex([In()] UInt16 index);

        NativeStringInterop.NativeString GetFolder([In()] UInt16 index);

        void GetRunTimes([In()] [MarshalAs(UnmanagedType.Struct)] ref NativeTimeInterop.NativeTime begin,
                         [In()] [MarshalAs(UnmanagedType.Struct)] ref NativeTimeInterop.NativeTime end,
                         ref UInt16 count,
                         [In()] [Out()] ref IntPtr times);

        [return: MarshalAs(UnmanagedType.Struct)]
        NativeTimeInterop.NativeTime GetSystemTime();

        void SetRetryPolicy([In()] UInt16 first,
                        [In()] UInt16 second);

        void GetRetryPolicy(out UInt16 first,
                        out UInt16 second);

        void Run();

        void Stop();

        void SetCallback([In()] IntPtr handle,
                        [In()] UInt32 value);

        [return: MarshalAs(UnmanagedType.Struct)]
        NativeTimeInterop.NativeTime GetStartTime();

        ItemCollectionInterop.ItemCollection GetItemCollection();

        UInt32 GetCount();

        void SetName([In()] [MarshalAs(UnmanagedType.LPWStr)]string value);

        NativeStringInterop.NativeString GetRootFolder();

        void SetPath([In()] [MarshalAs(UnmanagedType.LPWStr)]string value);

        NativeStringInterop.NativeString GetWorkingFolder();

        void SetData([In()] UInt16 length,
                        [In()] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 0)] Byte[] data);

        void GetHandle(out UInt16 length,
                        out IntPtr data);

        void SetLevel([In()] UInt16 value);

        UInt16 GetLevel();

        void SetOptions([In()] UInt16 value);

        UInt16 GetOptions();

        void SetSchedule([In()] ScheduleInterop.ScheduleFlags value);

        ScheduleInterop.ScheduleFlags GetSchedule();

        void Register([In()] [MarshalAs(UnmanagedType.LPWStr)]string name,
                        [In()] IntPtr secret);

        NativeStringInterop.NativeString GetFolderByName();

        void DeleteFolder([In()] [MarshalAs(UnmanagedType.LPWStr)]string value);

        NativeStringInterop.NativeString GetTaskFolder();

        void CreateFolder([In()] [MarshalAs(UnmanagedType.LPWStr)]string value);

        NativeStringInterop.NativeString GetDefaultFolder();

        void SetTaskName([In()] [MarshalAs(UnmanagedType.LPWStr)]string value);

        NativeStringInterop.NativeString GetTaskDefinition();

        void SetDayFlags([In()] UInt32 value);

        UInt32 GetDayFlags();

        void SetMonthFlags([In()] UInt32 value);

        UInt32 GetMonthFlags();

        void SetWeekFlags([In()] UInt32 value);

        UInt32 GetWeekFlags();
    }
}
