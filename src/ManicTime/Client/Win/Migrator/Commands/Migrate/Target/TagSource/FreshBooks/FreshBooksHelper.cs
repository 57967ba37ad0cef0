/*
 * Converts one stored FreshBooks tag source instance to the target settings shape. MigrateDocument
 * deserializes the old settings and copies credentials, the project list, the last update range,
 * rounding and grouping across unchanged. It then attaches the daily per-project documents read
 * from the source database, joining each document's two index parts into one Index string. The
 * re-serialized settings replace SerializedSettings on the document that was passed in, and that
 * same object is returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public static class FreshBooksHelper
    { 
        public static SourceTagSourceInstanceDocument MigrateDocument(SourceTagSourceInstanceDocument document, SourceDatabaseReader sourceDatabaseReader, CancellationToken cancellationToken)
        {
            // If Deserialize returns an object of another type, this cast throws
            // InvalidCastException.
            SourceFreshBooksTagSourceSettings sourceFreshBooksTagSourceSettings =
                (SourceFreshBooksTagSourceSettings)SettingsDeserializer.Deserialize(document.SerializedSettings, typeof(SourceFreshBooksTagSourceSettings));

            // The reader is not given this instance, so every instance migrated through here
            // receives the same full set of daily documents.
            IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> sourceDocuments =
                sourceDatabaseReader.GetFreshBooksDailyTimeEntryPerProjectDocuments(cancellationToken);

            FreshBooksTagSourceSettings freshBooksTagSourceSettings = new FreshBooksTagSourceSettings();
            freshBooksTagSourceSettings.FreshBooksOAuthCredentials = sourceFreshBooksTagSourceSettings.FreshBooksOAuthCredentials;
            freshBooksTagSourceSettings.ProjectModelItems = sourceFreshBooksTagSourceSettings.ProjectModelItems;
            freshBooksTagSourceSettings.LastWorkUpdateFrom = sourceFreshBooksTagSourceSettings.LastWorkUpdateFrom;
            freshBooksTagSourceSettings.LastWorkUpdateTo = sourceFreshBooksTagSourceSettings.LastWorkUpdateTo;
            freshBooksTagSourceSettings.EnableRounding = sourceFreshBooksTagSourceSettings.EnableRounding;
            freshBooksTagSourceSettings.NeverRoundToZero = sourceFreshBooksTagSourceSettings.NeverRoundToZero;
            freshBooksTagSourceSettings.RoundingPrecisionInMinutes = sourceFreshBooksTagSourceSettings.RoundingPrecisionInMinutes;
            freshBooksTagSourceSettings.RoundingOption = sourceFreshBooksTagSourceSettings.RoundingOption;
            freshBooksTagSourceSettings.GroupByOption = sourceFreshBooksTagSourceSettings.GroupByOption;

            // Index1 and Index2 are joined with the same format lookup that CreateIndex uses.
            // ToArray enumerates the source sequence before serialization, so the stored array is
            // fixed at this point.
            freshBooksTagSourceSettings.Documents = sourceDocuments
                .Select(sourceDocument => new FreshBooksDailyTimeEntryPerProjectDocument
                {
                    PluginOwnedTimeEntryIds = sourceDocument.PluginOwnedTimeEntryIds,
                    Index = MessageFormatter.Format(sourceDocument.Index1, StringLookup.Get(28264), sourceDocument.Index2)
                })
                .ToArray();
            // This mutates the caller's document in place, and the returned reference is that same
            // object.
            document.SerializedSettings = SettingsSerializer.Serialize(freshBooksTagSourceSettings, JsonSettingsProvider.Settings);
            return document;
        }
    }
}
