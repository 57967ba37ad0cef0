using System;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage.Timelines.ChangeLogs.Schema;

namespace Oblatix.ManicTime.Shared.Extensions
{
    public static class SourceTimelineExtensions
    {
        /// <summary>
        /// The name of the change log schema the timeline's key ends with (for example a key
        /// ending in "/Documents" gives the document schema's name); any other key is itself the
        /// schema name.
        /// </summary>
        public static string GetSchemaNameByTimelineKey(this SourceTimeline sourceTimeline)
        {
            var key = sourceTimeline.Key ?? string.Empty;
            return new[] { ChangeLogSchemas.Document.Name, ChangeLogSchemas.ComputerUsage.Name, ChangeLogSchemas.Application.Name }
                .FirstOrDefault(name => key.EndsWith(name, StringComparison.OrdinalIgnoreCase)) ?? key;
        }
    }
}
