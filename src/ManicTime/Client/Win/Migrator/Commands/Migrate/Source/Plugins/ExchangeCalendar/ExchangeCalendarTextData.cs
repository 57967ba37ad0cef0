/*
 * Root of calendar XML text data; AppointmentDetails stays null when blank text gives an empty
 * instance.
 */
using System;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar.Dto;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar
{
    [Serializable]
    public class ExchangeCalendarTextData
    {
        public AppointmentDetails AppointmentDetails { get; set; }
    }
}
