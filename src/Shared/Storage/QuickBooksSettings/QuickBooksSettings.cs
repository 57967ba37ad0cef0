/*
 * Mutable settings for the accounting export, held as plain properties so that Json.NET can store
 * them as a document body and read them back. The class has no logic or validation of its own.
 */
using System;

namespace Shared.Storage.QuickBooksSettings
{
    /// <summary>
    /// Export settings for the accounting export.
    /// </summary>
    public class QuickBooksSettings
    {
        public bool Enabled { get; set; }
        public string ExportFolder { get; set; }
        public string EmployeeName { get; set; }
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
        /// Stays null until an export date is assigned.
        /// </summary>
        public DateTime? LastExportDate { get; set; }
    }
}
