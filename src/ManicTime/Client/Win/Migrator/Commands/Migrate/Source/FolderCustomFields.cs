namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    /// <summary>
    /// One FolderCustomField row as read; it holds the same columns as the model it is copied into.
    /// </summary>
    public class FolderCustomFields : SourceFolderCustomField
    {
    }
}
