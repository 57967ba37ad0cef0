using System;
using System.Collections.Generic;
using System.Linq;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class ProgressReport
    {
        readonly List<ProgressItem> itemList = new List<ProgressItem>();
        int itemCount;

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

        public void ReportCompleted()
        {
            ReportCompleted(100);
        }

        private void ReportCompleted(
            int itemCount)
        {
            // Prints only when the whole percentage changes, so repeated reports stay quiet.
            if (this.itemCount != itemCount)
            {
                this.itemCount = itemCount;

                Console.WriteLine(itemCount.ToString());
            }
        }

        internal class ProgressItem
        {
            public double Percent { get; set; }
        }
    }
}
