using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceCacheDocument
    {
        public SourceTagSourceInstanceCacheDocument()
        {
        }

        /// <summary>
        /// From a TagSourceInstanceCache row: data is the cache's JSON document (its members by
        /// name). The four times are not kept.
        /// </summary>
        public SourceTagSourceInstanceCacheDocument(DateTime? statusTime, DateTime? lastAvailableTime, DateTime? lastUpdatedTime, DateTime? lastSuccessTime, string data)
        {
            JsonConvert.PopulateObject(data, this, JsonSettingsProvider.Settings);
        }

        public SourceTagSourceItem[] Tags { get; set; }
        /// <summary>
        /// Timestamp is kept as text, exactly as stored.
        /// </summary>
        public string Timestamp { get; set; }
        /// <summary>
        /// Matches SourceTagSourceInstanceDocument.DocumentId of the owning tag source.
        /// </summary>
        public int TagSourceInstanceId { get; set; }
    }
}
