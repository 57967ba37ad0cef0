/*
 * Holds one per-project, per-day record of time entry ids, keyed by a single Index string that
 * joins a date and a project id with a separator. CreateNew and CreateIndex build that key, and
 * GetDate and GetProjectId split it back apart. FreshBooksHelper also builds Index values, using
 * the same format lookup as CreateIndex.
 */
using System;
using System.Globalization;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;


namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public class FreshBooksDailyTimeEntryPerProjectDocument
    {
        private string[] pluginOwnedTimeEntryIds;
        private string index;
        public string[] PluginOwnedTimeEntryIds
        {
            get
            {
                return pluginOwnedTimeEntryIds;
            }
            set
            {
                pluginOwnedTimeEntryIds = value;
            }
        }

        public string Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Takes the text before the first separator and parses it with the invariant culture. A
        /// null Index throws, and a first part that is not a date throws FormatException.
        /// </summary>
        public DateTime GetDate()
        {
            char separator = (char)ConstantProvider.Get(19);
            return DateTime.Parse(Index.Split(separator)[0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the second part as an int, even though CreateIndex takes the project id as a
        /// string. An Index with fewer than two parts throws IndexOutOfRangeException, and a
        /// non-numeric part throws FormatException.
        /// </summary>
        public int GetProjectId()
        {
            char separator = (char)ConstantProvider.Get(19);
            return int.Parse(Index.Split(separator)[1], CultureInfo.InvariantCulture);
        }

        public static string CreateIndex(string projectId, DateTime date)
        {
            return MessageFormatter.Format(date.ToString(StringLookup.Get(24872), CultureInfo.InvariantCulture), StringLookup.Get(28264), projectId);
        }

        public static FreshBooksDailyTimeEntryPerProjectDocument CreateNew(string projectId, DateTime date)
        {
            FreshBooksDailyTimeEntryPerProjectDocument document = new FreshBooksDailyTimeEntryPerProjectDocument();
            // Starts with an empty array rather than null, so callers can read the id list of a
            // fresh document without a null check.
            document.PluginOwnedTimeEntryIds = new string[0];
            document.Index = CreateIndex(projectId, date);
            return document;
        }

        public FreshBooksDailyTimeEntryPerProjectDocument()
        {
        }
    }
}
