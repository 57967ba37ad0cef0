/*
 * Writes one console line in the given colour, then resets the colours so that later output uses
 * the console defaults.
 */
using System;

namespace Oblatix.ManicTime.Shared
{
    public static class OutputHelper
    {
        public static void WriteLine(string text, ConsoleColor color)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(text);
            Console.ResetColor();
        }
    }
}
