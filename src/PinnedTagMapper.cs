/*
 * Maps pinned tags read from the source database to target PinnedTag objects, keeping each entry's
 * order and index, and returns null when the reader returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Tags.Labels;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags;

internal class PinnedTagMapper {
    public static PinnedTag[] GetPinnedTags(SourceDatabaseReader sourceDatabaseReader, CancellationToken ct) {
        SourcePinnedTag[] sourcePinnedTags = sourceDatabaseReader.GetPinnedTags(ct);

        return sourcePinnedTags != null ? sourcePinnedTags.Select(GetTarget).ToArray() : null;
    }

    static PinnedTag GetTarget(SourcePinnedTag pinnedTag) {
        List<string> tags = pinnedTag.Tags.ToList();
        // The billable flag has no target field, so it is carried as an extra tag label appended
        // after the source tags.
        if (pinnedTag.IsBillable)
            tags.Add(TagLabels.Billable);
        PinnedTag pin = new PinnedTag();
        pin.Tags = tags.ToArray();
        // Empty notes become null, so "" and null both reach the target as null.
        pin.Notes = string.IsNullOrEmpty(pinnedTag.Notes) ? null : pinnedTag.Notes;
        pin.PinIndex = pinnedTag.Index;
        return pin;
    }
}
