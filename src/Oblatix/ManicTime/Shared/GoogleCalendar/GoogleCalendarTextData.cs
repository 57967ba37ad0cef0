namespace Oblatix.ManicTime.Shared.GoogleCalendar
{
    public class GoogleCalendarTextData
    {
        /// <summary>
        /// Element names used in a calendar event's text data.
        /// </summary>
        public static class TagNames
        {
            public const string EventId = "EventId";
            public const string RelatedActivityId = "RelatedActivityId";
        }
    }
}
