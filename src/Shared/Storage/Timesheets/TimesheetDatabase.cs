/*
 * Saves a timesheet by handing it to the document database as a new document and returning that
 * call's task unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace Shared.Storage.Timesheets
{
    public interface ITimesheetDatabase
    {
    }

    /// <summary>
    /// Timesheets are documents of the Timesheet collection.
    /// </summary>
    public class TimesheetDatabase : ITimesheetDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public TimesheetDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;
        }

        public Task<Timesheet> SaveAsync(Timesheet timesheet, CancellationToken cancellationToken)
        {
            return documentDatabase.CreateAsync(timesheet, cancellationToken);
        }
    }
}
