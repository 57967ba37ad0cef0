/*
 * Serializable Outlook calendar plugin data: a list of OutlookCalendar records plus subject and
 * organizer text.
 */
using System;
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar
{
    [Serializable]
    public class OutlookCalendarTextData
    {
        public List<OutlookCalendar> OutlookCalendars { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays apart from false.
        /// </summary>
        public bool? UseCategories { get; set; }
        public string Subject { get; set; }
        public string Organizer { get; set; }
    }
}
