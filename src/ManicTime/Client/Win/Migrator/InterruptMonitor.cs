/*
 * Start opens a TimingScope for the given name and state, the same as DisposableFactory.Create;
 * disposing the result ends it.
 */
using System;
using Oblatix.ManicTime.Shared;

namespace ManicTime.Client.Win.Migrator
{
    public static class InterruptMonitor
    {
        public static IDisposable Start(string name, object state)
        {
            return new TimingScope(name, state);
        }
    }
}
