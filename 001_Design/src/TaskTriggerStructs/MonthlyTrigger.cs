namespace TaskTriggerStructs
{
    struct MonthlyTrigger
    {
        public uint dayOfMonth;
        public Microsoft.Win32.TaskScheduler.MonthsOfTheYear months;
    }
}
