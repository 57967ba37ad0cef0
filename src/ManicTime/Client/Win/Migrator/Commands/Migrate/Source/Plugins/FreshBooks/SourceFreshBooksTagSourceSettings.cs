/*
 * Plain settable holder for deserialized tag source settings: credentials and projects carried
 * along, an optional last work update range, and rounding and grouping options.
 */
using System;
using Oblatix.ManicTime.Shared.TimeSheet;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    /// <summary>
    /// Source settings of an invoicing-service tag source, read from the instance's JSON settings.
    /// </summary>
    public class SourceFreshBooksTagSourceSettings
    {
        public FreshBooksOAuthCredentials FreshBooksOAuthCredentials { get; set; }
        public FreshBooksProjectDto[] ProjectModelItems { get; set; }
        /// <summary>
        /// Null when the stored JSON gives no value.
        /// </summary>
        public DateTime? LastWorkUpdateFrom { get; set; }
        public DateTime? LastWorkUpdateTo { get; set; }
        public bool EnableRounding { get; set; }
        public bool NeverRoundToZero { get; set; }
        /// <summary>
        /// Zero when the stored JSON gives no value.
        /// </summary>
        public int RoundingPrecisionInMinutes { get; set; }
        public RoundingOption RoundingOption { get; set; }
        public FreshBooksSyncGroupOption GroupByOption { get; set; }
    }
}
