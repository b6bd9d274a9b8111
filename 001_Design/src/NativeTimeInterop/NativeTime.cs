namespace NativeTimeInterop
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The field order and the ushort widths must match the native structure, or marshaling
    /// misreads every field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NativeTime
    {
        public ushort year;
        public ushort month;
        public ushort dayOfWeek;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
        public ushort milliseconds;
    }
}
