/*
 * Time opens a TimingScope with the given name and no state; dispose it to end the scope.
 */
using System;

namespace Oblatix.ManicTime.Shared.Core
{
    public static class NLogPerformanceLogger
    {
        public static IDisposable Time(string name)
        {
            return new TimingScope(name, null);
        }
    }
}
