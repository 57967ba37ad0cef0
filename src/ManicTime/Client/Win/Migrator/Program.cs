/*
 * Entry point of the migrator: it installs an assembly-resolve fallback and a Ctrl+C handler, then
 * runs the async main synchronously. When _exit is set, it logs timing and the exit code before
 * flushing the log. The static constructor starts the stopwatch before Main runs, so elapsed time
 * covers the whole process.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace ManicTime.Client.Win.Migrator
{
    internal partial class Program
    {
        private static readonly Stopwatch _stopwatch;
        private static bool _exit;

        static Program()
        {
            _stopwatch = Stopwatch.StartNew();
        }

        private static int Main(string[] args)
        {
            AppDomain.CurrentDomain.AssemblyResolve += HandleLoadAssemblyError;
            var end = new CancellationTokenSource();
            Console.CancelKeyPress += (sender, eventArgs) =>
            {
                // Setting Cancel keeps the process alive, so the token can stop InnerMainAsync in
                // an orderly way.
                eventArgs.Cancel = true;
                end.Cancel();
            };
            // Blocks on the async main so a synchronous Main can return its exit code.
            var exitCode = InnerMainAsync(args, end.Token).GetAwaiter().GetResult();
            if (_exit)
            {
                AppStats.PingMainThread(() => _stopwatch.Elapsed);
                Log.Debug(string.Format("{0}", exitCode));
                Log.Flush();
            }

            return exitCode;
        }

        private static Assembly HandleLoadAssemblyError(object sender, ResolveEventArgs args)
        {
            try
            {
                // Any requested name starting with ManicTime.Server is answered with this
                // executable's own assembly; null lets the load fail as usual.
                if (args.Name.StartsWith("ManicTime.Server"))
                {
                    return Assembly.GetExecutingAssembly();
                }
                return null;
            }
            catch (Exception e)
            {
                Log.Error("Unable to resolve assembly {name}, required by {requiredby}: {exception}", args.Name, args.RequestingAssembly?.FullName, e);
                return null;
            }
        }
    }
}
