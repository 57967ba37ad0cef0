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

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public static class TagSourceHelper
    {
        public static Tuple<int, TagSourceInstanceDocument>[] CreateTagSourceInstanceDocuments(
            SourceDatabaseReader sourceDatabaseReader, MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            // The conversion is lazy, so the source reader is consumed only when ToArray runs
            // below.
            var query = sourceDatabaseReader.GetTagSourceInstances(cancellationToken)
                .ConvertToTagSourceInstanceDocuments(sourceDatabaseReader, migrationInfo, cancellationToken);

            // Each result pairs the instance's old id with its new document so callers can build
            // the old-to-new id map used for caches.
            return query
                .Select(i => Tuple.Create(i.Id, CreateTagSourceInstanceDocument(i)))
                .ToArray();
        }

        private static IEnumerable<SourceTagSourceInstanceDocument> ConvertToTagSourceInstanceDocuments(
            this IEnumerable<SourceTagSourceInstanceDocument> sourceTagSourceInstanceDocuments, SourceDatabaseReader sourceDatabaseReader,
            MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            foreach (var sourceTagSourceInstanceDocument in sourceTagSourceInstanceDocuments)
            {
                // Calendar and developer-plugin instances go through their own converters, which
                // may return null to drop the instance; every other code passes through unchanged.
                switch (sourceTagSourceInstanceDocument.TagSourceInfoCode)
                {
                    default:
                        yield return sourceTagSourceInstanceDocument;
                        break;

                    case "GoogleCalendar":
                        {
                            var result = sourceTagSourceInstanceDocument.ConvertToTagSourceInstanceDocument(migrationInfo);
                            if (result != null)
                            {
                                yield return result;
                            }
                        }
                        break;
                    case "CyveTor.DevPlugin":
                        {
                            var result =
                                sourceTagSourceInstanceDocument.ConvertToDevChangesTagSourceInstanceDocument(sourceDatabaseReader, cancellationToken);
                            if (result != null)
                            {
                                yield return result;
                            }
                        }
                        break;
                }
            }
        }

        private static TagSourceInstanceDocument CreateTagSourceInstanceDocument(SourceTagSourceInstanceDocument sourceTagSourceInstanceDocument)
        {
            return new TagSourceInstanceDocument
            {
                TagSourceInfoCode = sourceTagSourceInstanceDocument.TagSourceInfoCode,
                Disabled = sourceTagSourceInstanceDocument.Disabled,
                Remote = sourceTagSourceInstanceDocument.Remote,
                LastUpdateTimeUtc = sourceTagSourceInstanceDocument.LastUpdateTimeUtc,
                Properties = JsonConvert.DeserializeObject<ExpandoObject>(sourceTagSourceInstanceDocument.Properties ?? string.Empty, JsonSettingsProvider.GetSettings())
            };
        }

        public static TagCombinationListDto[] CreateTagSourceInstanceCacheDocuments(SourceDatabaseReader sourceDatabaseReader, Dictionary<int, int> migratedTagSourceInstanceIdMap, CancellationToken cancellationToken)
        {
            // Cache rows are read once into an array so each instance lookup scans memory rather
            // than querying again; lookup is linear per instance, so total work is instances times
            // cache rows.
            var sourceTagSourceInstanceCacheDocuments = sourceDatabaseReader.GetTagSourceInstanceCaches(cancellationToken).ToArray();
            // Only instances present in the id map get a cache document, keyed by the new id; an
            // instance with no cache row yields null and is dropped, and if several rows share an
            // instance id only the first is used.
            return migratedTagSourceInstanceIdMap
                .Select(kvp => CreateTagSourceInstanceCacheDocument(sourceTagSourceInstanceCacheDocuments.FirstOrDefault(i => i.InstanceId == kvp.Key), kvp.Value))
                .Where(d => d != null)
                .ToArray();
        }

        private static TagCombinationListDto CreateTagSourceInstanceCacheDocument(SourceTagSourceInstanceCacheDocument sourceTagSourceInstanceCacheDocument, int instanceId)
        {
            if (sourceTagSourceInstanceCacheDocument == null)
            {
                return null;
            }

            return new TagCombinationListDto
            {
                TagSourceInstanceId = instanceId,
                TagSourceCombinations =
                    sourceTagSourceInstanceCacheDocument.TagSourceCombinations.Select(i => new TagCombinationDto(i.Tags, i.LastUpdateTimeUtc)).ToArray(),
                LastUpdateTimeUtc = sourceTagSourceInstanceCacheDocument.LastUpdateTimeUtc
            };
        }
    }
}
