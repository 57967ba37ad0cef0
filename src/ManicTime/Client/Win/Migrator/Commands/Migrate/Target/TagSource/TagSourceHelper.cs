/*
 * Migrates tag source instance settings and their cached tag combinations from a source database
 * into target documents. Instances are first routed by service provider id: Google Calendar and
 * "CyveTor.DevPlugin" instances go through their own migration helpers, and any other instance
 * passes through unchanged. Each surviving instance is then copied into a target document, with
 * its serialized settings parsed into a dynamic object. Cache documents are matched to instances
 * through a map from source instance ids to new ids.
 */
using Autofac;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using ManicTime.Client.Win.Migrator.Infrastructure;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.ServerTags;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public static class TagSourceHelper
    {
        /// <summary>
        /// Each tuple pairs the source DocumentId with the new document, so callers can relate old
        /// and new ids.
        /// </summary>
        public static Tuple<int, TagSourceInstanceDocument>[] CreateTagSourceInstanceDocuments(
            SourceDatabaseReader sourceDatabaseReader, MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            // The conversion is a lazy iterator, so the provider migration helpers only run when
            // ToArray enumerates the query below.
            var query = sourceDatabaseReader.GetTagSourceInstanceDocuments(cancellationToken)
                .ConvertToTagSourceInstanceDocuments(sourceDatabaseReader, migrationInfo, cancellationToken);

            return query
                .Select(i => Tuple.Create(i.DocumentId, CreateTagSourceInstanceDocument(i)))
                .ToArray();
        }

        /// <summary>
        /// Yields zero or one document per input. Unknown providers pass through as is. For the two
        /// named providers, a null result from the helper drops that instance from the output.
        /// </summary>
        private static IEnumerable<SourceTagSourceInstanceDocument> ConvertToTagSourceInstanceDocuments(
            this IEnumerable<SourceTagSourceInstanceDocument> sourceTagSourceInstanceDocuments, SourceDatabaseReader sourceDatabaseReader,
            MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            foreach (var sourceTagSourceInstanceDocument in sourceTagSourceInstanceDocuments)
            {
                switch (sourceTagSourceInstanceDocument.ServiceProviderId)
                {
                    default:
                        yield return sourceTagSourceInstanceDocument;
                        break;

                    case "GoogleCalendar":
                        {
                            var result = ServerTagsHelper.MigrateDocument(sourceTagSourceInstanceDocument, migrationInfo);
                            if (result != null)
                            {
                                yield return result;
                            }
                        }
                        break;
                    // Unlike the Google Calendar case, this helper also gets the reader and the
                    // cancellation token, so it can load more source data.
                    case "CyveTor.DevPlugin":
                        {
                            var result =
                                FreshBooksHelper.MigrateDocument(sourceTagSourceInstanceDocument, sourceDatabaseReader, cancellationToken);
                            if (result != null)
                            {
                                yield return result;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// All fields are copied one to one except Settings. Null SerializedSettings is replaced by
        /// an empty string before parsing into an ExpandoObject with the shared JSON settings.
        /// </summary>
        private static TagSourceInstanceDocument CreateTagSourceInstanceDocument(SourceTagSourceInstanceDocument sourceTagSourceInstanceDocument)
        {
            return new TagSourceInstanceDocument
            {
                ServiceProviderId = sourceTagSourceInstanceDocument.ServiceProviderId,
                Disabled = sourceTagSourceInstanceDocument.Disabled,
                Remote = sourceTagSourceInstanceDocument.Remote,
                Name = sourceTagSourceInstanceDocument.Name,
                StartingTags = sourceTagSourceInstanceDocument.StartingTags,
                IsApprovedTagSource = sourceTagSourceInstanceDocument.IsApprovedTagSource,
                Settings = JsonConvert.DeserializeObject<ExpandoObject>(sourceTagSourceInstanceDocument.SerializedSettings ?? string.Empty, JsonSettingsProvider.Settings)
            };
        }

        /// <summary>
        /// Output follows the id map, not the cache table, so cache documents for instances missing
        /// from the map are ignored.
        /// </summary>
        public static TagCombinationListDto[] CreateTagSourceInstanceCacheDocuments(SourceDatabaseReader sourceDatabaseReader, Dictionary<int, int> migratedTagSourceInstanceIdMap, CancellationToken cancellationToken)
        {
            // The cache rows are materialized once, because they are scanned again for every map
            // entry below.
            var sourceTagSourceInstanceCacheDocuments = sourceDatabaseReader.GetTagSourceInstanceCacheDocuments(cancellationToken).ToArray();
            // For example, with map {5→12, 7→13} and one cache row for instance 5, the result
            // holds a single list with id 12. Instance 7 has no row, yields null and is filtered
            // out.
            return migratedTagSourceInstanceIdMap
                .Select(kvp => CreateTagSourceInstanceCacheDocument(sourceTagSourceInstanceCacheDocuments.FirstOrDefault(i => i.TagSourceInstanceId == kvp.Key), kvp.Value))
                .Where(d => d != null)
                .ToArray();
        }

        private static TagCombinationListDto CreateTagSourceInstanceCacheDocument(SourceTagSourceInstanceCacheDocument sourceTagSourceInstanceCacheDocument, int instanceId)
        {
            // A null here means no cache row matched the source instance id. It is passed up so
            // the caller's Where can skip it.
            if (sourceTagSourceInstanceCacheDocument == null)
            {
                return null;
            }

            return new TagCombinationListDto
            {
                TagCombinationListId = instanceId,
                TagCombinations =
                    sourceTagSourceInstanceCacheDocument.Tags.Select(i => new TagCombinationDto(i.Tags, i.Notes)).ToArray(),
                CacheTimestamp = sourceTagSourceInstanceCacheDocument.Timestamp
            };
        }
    }
}
