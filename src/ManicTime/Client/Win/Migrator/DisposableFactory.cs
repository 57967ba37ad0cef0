/*
 * Create wraps the name and state in a TimingScope; the caller ends the scope by disposing the
 * returned object.
 */
using System;
using Oblatix.ManicTime.Shared;

namespace ManicTime.Client.Win.Migrator
{
    public static class DisposableFactory
    {
        public static IDisposable Create(string name, object state)
        {
            return new TimingScope(name, state);
        }
    }
}
