/*
 * Plain settings record for a QuickBooks export, with no logic: it pairs item and text strings for
 * job, employee, service item, payroll item, notes and billable, plus tag levels, rounding and
 * grouping options.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport
{
    public class SourceQuickBooksExportSettings
    {
        public string JobItem { get; set; }
        public string JobText { get; set; }
        public string EmployeeItem { get; set; }
        public string EmployeeText { get; set; }
        public string ServiceItemItem { get; set; }
        public string ServiceItemText { get; set; }
        public bool IsItemUnderJob { get; set; }
        public string PayrollItemItem { get; set; }
        public string PayrollItemText { get; set; }
        public string NotesItem { get; set; }
        public string NotesText { get; set; }
        public string BillableItem { get; set; }
        public int Billable { get; set; }
        public bool Enabled { get; set; }
        public string ExportFolder { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// The four tag levels are plain integers with no range checks in this class.
        /// </summary>
        public int CustomerTagLevel { get; set; }
        public int ServiceItemTagLevel { get; set; }
        public int PayrollItemTagLevel { get; set; }
        public int ClassTagLevel { get; set; }
        public string BillableTag { get; set; }
        public bool ExportNotes { get; set; }
        public int RoundToMinutes { get; set; }
        public int MinimumDuration { get; set; }
        public bool GroupByDay { get; set; }
        /// <summary>
        /// Nullable, so a settings record can carry no last export date.
        /// </summary>
        public DateTime? LastExportDate { get; set; }
    }
}
