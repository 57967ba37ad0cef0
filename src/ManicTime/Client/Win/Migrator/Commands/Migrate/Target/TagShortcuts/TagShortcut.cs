/*
 * Holds one migrated tag shortcut: its trigger key, the tags it applies and its notes, each kept
 * in a plain backing field.
 */
using Shared;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagShortcuts
{
    public class TagShortcut
    {
        string[] tags;
        public string[] Tags
        {
            get => tags;
            set => tags = value;
        }

        string notes;
        public string Notes
        {
            get => notes;
            set => notes = value;
        }

        char key;
        public char Key
        {
            get => key;
            set => key = value;
        }
    }
}
