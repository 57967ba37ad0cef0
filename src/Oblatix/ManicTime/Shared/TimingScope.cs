using System;
using System.Diagnostics;
using FileLogger;

namespace Oblatix.ManicTime.Shared
{
    /// <summary>
    /// Writes the name and the elapsed milliseconds to the log when disposed. Every timing and
    /// profiling helper hands out one of these.
    /// </summary>
    public sealed class TimingScope : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public TimingScope(string name, object state)
        {
            this.name = state == null ? name : name + " " + state;
        }

        public void Dispose()
        {
            stopwatch.Stop();
            Logger.Info(name + ": " + stopwatch.ElapsedMilliseconds + " ms");
        }
    }
}
