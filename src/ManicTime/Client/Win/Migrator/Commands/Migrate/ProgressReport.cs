using System;
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class ProgressReport : IProgressReport
    {
        readonly List<ProgressItem> itemList = new List<ProgressItem>();
        int lastReportedPercent;

        /// <summary>
        /// Each reporter owns a totalPct share of 100. A value of 50 against totalValue 200 with
        /// totalPct 40 gives 10. Values are clamped to 0..totalValue, and totalValue must be
        /// non-zero.
        /// </summary>
        public Action<long> GetReporter(
            long totalValue,
            double totalPct)
        {
            ProgressItem item = new ProgressItem();

            itemList.Add(item);

            void reporter(
                long value)
            {
                item.Percent = Math.Max(Math.Min(value, totalValue), 0) * totalPct / totalValue;

                // Prints the rounded sum of all shares.
                ReportCompleted(Convert.ToInt32(itemList.Sum(a => a.Percent)));
            }

            return reporter;
        }

        /// <summary>
        /// A reporter for a step of known length, e.g. the bytes of a file to copy.
        /// </summary>
        public Action<long> CreateProgress(long totalValue, int totalPct)
        {
            return GetReporter(totalValue, totalPct);
        }

        /// <summary>
        /// A reporter counted in items, e.g. batches: Report(5) of count 20 fills a quarter of
        /// totalPct.
        /// </summary>
        public IProgress<int> CreateChild(int count, int totalPct)
        {
            return new ChildProgress(GetReporter(count, totalPct));
        }

        /// <summary>
        /// Drops the reporters, so a later run of the same instance starts from zero.
        /// </summary>
        public void Dispose()
        {
            itemList.Clear();
            lastReportedPercent = 0;
        }

        public void ReportCompleted()
        {
            ReportCompleted(100);
        }

        private void ReportCompleted(
            int percent)
        {
            // Prints only when the whole percentage changes, so repeated reports stay quiet.
            if (this.lastReportedPercent != percent)
            {
                this.lastReportedPercent = percent;

                MigratorConsoleWriter.Write(new ConsoleEntry.Progress(percent));
            }
        }

        internal class ProgressItem
        {
            public double Percent { get; set; }
        }

        private class ChildProgress : IProgress<int>
        {
            private readonly Action<long> reporter;

            public ChildProgress(Action<long> reporter)
            {
                this.reporter = reporter;
            }

            public void Report(int value)
            {
                reporter(value);
            }
        }
    }
}
