/*
 * Plain record of a tag shortcut: tag groups, notes, a single key character, tag key, index and
 * identity.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts
{
    public class SourceTagShortcut
    {
        public string[] TagGroups { get; set; }
        public string Notes { get; set; }
        public char Key { get; set; }
        public int Id { get; set; }
        public string TagKey { get; set; }
        public int Index { get; set; }
        public string Identity { get; set; }
    }
}
