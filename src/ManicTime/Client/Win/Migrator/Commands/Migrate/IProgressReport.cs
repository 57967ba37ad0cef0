/*
 * Creates progress callbacks and child reporters, each given a percentage, and signals completion;
 * disposable.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public interface IProgressReport : IDisposable
    {
        Action<long> CreateProgress(long totalValue, int totalPct);

        IProgress<int> CreateChild(int count, int totalPct);

        void ReportCompleted();
    }
}
