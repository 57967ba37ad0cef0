/*
 * Plain property bag holding a Google Calendar plugin's settings and text fields, with no logic of
 * its own.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar
{
    [Serializable]
    public class GoogleCalendarTextData
    {
        public int GroupColor { get; set; }
        public string TimelineKey { get; set; }
        public string[] CalendarsToShow { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
    }
}
