/*
 * Timing starts at once. Disposing the returned scope logs the name, the state and the elapsed
 * milliseconds.
 */
using System;
using Oblatix.ManicTime.Shared;

namespace Shared.Storage.Sqlite.DataProfilers
{
    public static class DataProfiler
    {
        public static IDisposable Profile(string name, object state)
        {
            return new TimingScope(name, state);
        }
    }
}
