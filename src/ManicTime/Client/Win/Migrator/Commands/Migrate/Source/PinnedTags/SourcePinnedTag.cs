/*
 * A pinned tag: its own add date and identity, with tags, notes, billable flag and index read
 * through TagId, which must be set.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags
{
    public class SourcePinnedTag
    {
        public SourcePinnedTagId TagId { get; set; }
        public DateTime AddDate { get; set; }
        public string Identity { get; set; }
        public string[] Tags => TagId.Tags;
        public string Notes => TagId.Notes;
        public bool IsBillable => TagId.IsBillable;
        public int Index => TagId.Index;
    }
}
