using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceDocument
    {
        public SourceTagSourceInstanceDocument()
        {
        }

        /// <summary>
        /// From a TagSourceInstance row: data is the instance's JSON document (its members by
        /// name), parameterData its settings, lastUpdatedTime its last update. The other times,
        /// the status and the manual event duration are not kept.
        /// </summary>
        public SourceTagSourceInstanceDocument(string data, string parameterData, int status, DateTime? statusTime, DateTime? lastUpdatedTime, DateTime? lastAvailableTime, DateTime? lastSuccessTime, DateTime? fetchedFromTimestamp, DateTime? fetchedToTimestamp, DateTime? occupiedFromTimestamp, DateTime? occupiedToTimestamp, DateTime? dateTimeFromTimestamp, DateTime? dateTimeToTimestamp, double? manualEventDuration)
        {
            JsonConvert.PopulateObject(data, this, JsonSettingsProvider.Settings);
            SerializedSettings = parameterData;
            LastUpdateTimeUtc = lastUpdatedTime ?? LastUpdateTimeUtc;
        }

        public string ServiceProviderId { get; set; }
        public string Name { get; set; }
        public string[] StartingTags { get; set; }
        public bool IsApprovedTagSource { get; set; }
        /// <summary>
        /// Raw settings text whose shape depends on ServiceProviderId; kept unparsed here.
        /// </summary>
        public string SerializedSettings { get; set; }
        /// <summary>
        /// Key that cache documents point at through TagSourceInstanceId.
        /// </summary>
        public int DocumentId { get; set; }
        public bool Disabled { get; set; }
        public bool Remote { get; set; }
        public DateTime LastUpdateTimeUtc { get; set; }
    }
}
