/*
 * Carries the target-format FreshBooks tag source settings as a plain property bag. It holds the
 * OAuth credentials, the project list, the last work update window, rounding and grouping choices,
 * and the daily per-project entry documents. FreshBooksHelper fills every property from the source
 * settings and then serializes the object into the instance's SerializedSettings. No property
 * validates or transforms its value.
 */
using System;
using Oblatix.ManicTime.Shared.TimeSheet;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;


namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public class FreshBooksTagSourceSettings
    {
        private FreshBooksOAuthCredentials freshBooksOAuthCredentials;
        /// <summary>
        /// Arrays are reference types, so the helper's assignment shares the source settings'
        /// project array rather than copying it.
        /// </summary>
        private FreshBooksProjectDto[] projectModelItems;
        /// <summary>
        /// This is nullable, so an unset update bound stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? lastWorkUpdateFrom;
        private DateTime? lastWorkUpdateTo;
        private bool enableRounding;
        private bool neverRoundToZero;
        /// <summary>
        /// No range check is made here, so zero or negative values are stored as given.
        /// </summary>
        private int roundingPrecisionInMinutes;
        private RoundingOption roundingOption;
        private FreshBooksSyncGroupOption groupByOption;
        /// <summary>
        /// Stays null until set. The helper always assigns an array, which is empty when the source
        /// database yields no documents.
        /// </summary>
        private FreshBooksDailyTimeEntryPerProjectDocument[] documents;
        public FreshBooksOAuthCredentials FreshBooksOAuthCredentials
        {
            get
            {
                return freshBooksOAuthCredentials;
            }
            set
            {
                freshBooksOAuthCredentials = value;
            }
        }

        public FreshBooksProjectDto[] ProjectModelItems
        {
            get
            {
                return projectModelItems;
            }
            set
            {
                projectModelItems = value;
            }
        }

        public DateTime? LastWorkUpdateFrom
        {
            get
            {
                return lastWorkUpdateFrom;
            }
            set
            {
                lastWorkUpdateFrom = value;
            }
        }

        public DateTime? LastWorkUpdateTo
        {
            get
            {
                return lastWorkUpdateTo;
            }
            set
            {
                lastWorkUpdateTo = value;
            }
        }

        public bool EnableRounding
        {
            get
            {
                return enableRounding;
            }
            set
            {
                enableRounding = value;
            }
        }

        public bool NeverRoundToZero
        {
            get
            {
                return neverRoundToZero;
            }
            set
            {
                neverRoundToZero = value;
            }
        }

        public int RoundingPrecisionInMinutes
        {
            get
            {
                return roundingPrecisionInMinutes;
            }
            set
            {
                roundingPrecisionInMinutes = value;
            }
        }

        public RoundingOption RoundingOption
        {
            get
            {
                return roundingOption;
            }
            set
            {
                roundingOption = value;
            }
        }

        public FreshBooksSyncGroupOption GroupByOption
        {
            get
            {
                return groupByOption;
            }
            set
            {
                groupByOption = value;
            }
        }

        public FreshBooksDailyTimeEntryPerProjectDocument[] Documents
        {
            get
            {
                return documents;
            }
            set
            {
                documents = value;
            }
        }

        /// <summary>
        /// Leaves every field at its type default: null references, false flags, zero precision and
        /// the zero value of each enum.
        /// </summary>
        public FreshBooksTagSourceSettings()
        {
        }
    }
}
