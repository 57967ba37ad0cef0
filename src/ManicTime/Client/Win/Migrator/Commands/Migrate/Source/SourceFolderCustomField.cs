/*
 * One folder custom field as read from the source: owner folder, name, value, checksum bytes and
 * an optional statistics offset in milliseconds.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class SourceFolderCustomField
    {
        public long Id { get; set; }

        public int FolderId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public byte[] Checksum { get; set; }

        public long? StatisticsOffsetMilliseconds { get; set; }
    }
}
