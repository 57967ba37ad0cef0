namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport
{
    public class SourceQuickBooksExportSettings
    {
        /// <summary>
        /// Each export field is kept as an Item/Text pair of strings.
        /// </summary>
        public string JobItem { get; set; }
        public string JobText { get; set; }
        public string EmployeeItem { get; set; }
        public string EmployeeText { get; set; }
        public string ServiceItemItem { get; set; }
        public string ServiceItemText { get; set; }
        /// <summary>
        /// Flag for placing the service item under the job.
        /// </summary>
        public bool IsItemUnderJob { get; set; }
        public string PayrollItemItem { get; set; }
        public string PayrollItemText { get; set; }
        public string NotesItem { get; set; }
        public string NotesText { get; set; }
        public string BillableItem { get; set; }
        /// <summary>
        /// Billable is an integer code, beside its BillableItem text.
        /// </summary>
        public int Billable { get; set; }
    }
}
