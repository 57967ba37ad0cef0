/*
 * Target-side pinned entry holding its tags, notes and pin position.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags {
    public class PinnedTag {
        public string[] Tags { get; set; }
        public string Notes { get; set; }
        public int PinIndex { get; set; }
    }
}
