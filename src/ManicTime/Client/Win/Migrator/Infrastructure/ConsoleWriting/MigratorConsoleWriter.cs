/*
 * Writes migrator status entries to the console under one lock, so lines from concurrent callers
 * don't interleave.
 */
using System;
using Oblatix.ManicTime.Shared;

namespace ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting
{
    public static class MigratorConsoleWriter
    {
        private static readonly object lockObject = new object();

        public static void Write(ConsoleEntry entry)
        {
            lock (lockObject)
            {
                // Prefixes the text with the entry's runtime type name, so an Info entry prints
                // "Info: ...".
                OutputHelper.WriteLine($"{entry.GetType().Name}: {entry.Text}", ConsoleColor.DarkBlue);
            }
        }
    }
}
