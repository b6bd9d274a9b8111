namespace TaskInfoInterop
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout keeps fields in declared order when the struct is passed to unmanaged
    /// code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct TaskInfo
    {
    }
}
