using System;
using System.IO;

namespace Oblatix.ManicTime.Shared
{
    /// <summary>
    /// Announces a long step on the console (or on the given writer); the step's own output, such
    /// as progress percentages, follows on the next lines.
    /// </summary>
    public class ConsoleSpinner : IDisposable
    {
        public ConsoleSpinner(string text, TextWriter output)
        {
            (output ?? Console.Out).WriteLine(text + "...");
        }

        public void Dispose()
        {
            // Nothing runs in the background, so there is nothing to stop.
        }
    }
}
