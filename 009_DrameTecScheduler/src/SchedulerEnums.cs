/*
 * Lists the scheduler's selectable views and its twelve- or twenty-four-hour time display choices.
 */
namespace DrameTec.Scheduler
{
    public enum DefaultViews
    {
        Day,
        Week,
        Month,
        CustomView,
        Agenda,
        Settings
    }

    public enum TimeFormats
    {
        TwelveHours,
        TwentyFourHours
    }
}
