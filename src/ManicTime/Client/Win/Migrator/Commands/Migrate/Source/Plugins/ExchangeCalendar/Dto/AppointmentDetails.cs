/*
 * Appointment fields from calendar XML text data; each string stays null when its element is
 * absent.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar.Dto
{
    [Serializable]
    public class AppointmentDetails
    {
        public string AppointmentParticipants { get; set; }
        public string Subject { get; set; }
        public string Organizer { get; set; }
        public string FolderDisplayName { get; set; }
    }
}
