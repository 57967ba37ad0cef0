/*
 * Rewrites a three-part backslash-separated server timeline address into a URL on its mapped
 * server, only when the server id is known and the key names an existing target view timeline.
 */
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline {
public static class ServerTimelineHelper
{
  public static bool MigrateTargetValues(SourceTimeline sourceTimeline, out string timelineKey, out string sourceAddress, MigrationInfo migrationInfo)
  {
    // On every false return the key stays null and the address is the source's own, unchanged.
    timelineKey = null;
    sourceAddress = sourceTimeline.SourceAddress;
    string[] addressParts = sourceAddress.Split('\\');
    if (addressParts.Length != 3)
      return false;
    int serverId;
    if (!int.TryParse(addressParts[0], out serverId))
      return false;
    string serverUri;
    if (!migrationInfo.SourceServerIdToServerUriMap.TryGetValue(serverId, out serverUri))
      return false;
    var expectedKey = addressParts[1];
    List<ViewTimeline> list = migrationInfo.SourceTimelineIdToTargetTimelineMap.Values.ToList();
    if (!list.Any(viewTimeline => viewTimeline.TimelineKey == expectedKey))
      return false;
    timelineKey = expectedKey;
    // Example: 3\abc\x with server 3 mapped to U gives key abc and address U followed by
    // UserServer/Timeline/abc; the third part is not used.
    sourceAddress = serverUri + "UserServer/Timeline/" + timelineKey;
    return true;
  }
}
}
