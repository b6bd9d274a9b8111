namespace ScheduleInterop
{
    using System;

    /// <summary>
    /// The uint backing keeps the native 32-bit width; None is the empty set.
    /// </summary>
    [Flags]
    enum ScheduleFlags : uint
    {
        None = 0
    }
}
