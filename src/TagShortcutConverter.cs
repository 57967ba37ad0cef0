/*
 * Turns every tag shortcut read from the source database into a target TagShortcut, copying key
 * and notes straight across.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagShortcuts;

class TagShortcutConverter
{
  public static TagShortcut[] ConvertTagShortcuts(SourceDatabaseReader sourceDatabaseReader, CancellationToken cancellationToken)
  {
    // The source TagGroups array becomes Tags as is, and ToArray makes the whole read finish here
    // under the given token.
    return sourceDatabaseReader
      .GetTagShortcuts(cancellationToken).Select(sourceTagShortcut
        => new TagShortcut
        {
          Key = sourceTagShortcut.Key,
          Notes = sourceTagShortcut.Notes,
          Tags = sourceTagShortcut.TagGroups
        }).ToArray();
  }
}
