/*
 * Copies the QuickBooks export settings read from the source database into the storage
 * QuickBooksSettings type, one property at a time and with no conversion. The reader is queried
 * once per call, and the cancellation token is used only for that read.
 */
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport;

internal class QuickBooksSettingsMigrator
{
    public static Shared.Storage.QuickBooksSettings.QuickBooksSettings Migrate(SourceDatabaseReader sourceReader,
        CancellationToken cancellationToken)
    {
        SourceQuickBooksExportSettings sourceSettings = sourceReader.GetQuickBooksExportSettings(cancellationToken);

        // When there are no source settings there is nothing to migrate, so callers get null
        // rather than a default settings object.
        if (sourceSettings == null)
            return null;

        // Every value, including LastExportDate, is carried over unchanged, so the target keeps
        // the source's export state.
        var settings = new Shared.Storage.QuickBooksSettings.QuickBooksSettings();
        settings.Enabled = sourceSettings.Enabled;
        settings.ExportFolder = sourceSettings.ExportFolder;
        settings.EmployeeName = sourceSettings.EmployeeName;
        settings.CustomerTagLevel = sourceSettings.CustomerTagLevel;
        settings.ServiceItemTagLevel = sourceSettings.ServiceItemTagLevel;
        settings.PayrollItemTagLevel = sourceSettings.PayrollItemTagLevel;
        settings.ClassTagLevel = sourceSettings.ClassTagLevel;
        settings.BillableTag = sourceSettings.BillableTag;
        settings.ExportNotes = sourceSettings.ExportNotes;
        settings.RoundToMinutes = sourceSettings.RoundToMinutes;
        settings.MinimumDuration = sourceSettings.MinimumDuration;
        settings.GroupByDay = sourceSettings.GroupByDay;
        settings.LastExportDate = sourceSettings.LastExportDate;
        return settings;
    }
}
