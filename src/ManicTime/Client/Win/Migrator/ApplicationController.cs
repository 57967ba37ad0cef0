/*
 * Runs the migrator's single recognised command, "import": it registers a StartupClientProxy
 * instance and the migrate-command startup services, starts the startup service controller, and
 * turns its result into a process exit code. StartupServiceStartResult.Success gives 0 and any
 * other result gives 1. Once the controller has been started, it is always stopped, whether the
 * start succeeds, fails or throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FileLogger;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Infrastructure;

namespace ManicTime.Client.Win.Migrator
{
  public class ApplicationController : IApplicationController
  {
    private readonly StartupServiceController startupServiceController;
    private readonly CommandLineParserResult commandLineParserResult;
    private readonly IStartupServiceRegistry startupServiceRegistry;

    public ApplicationController(
      StartupServiceController startupServiceController,
      CommandLineParserResult commandLineParserResult,
      IStartupServiceRegistry startupServiceRegistry)
    {
      this.startupServiceController = startupServiceController;
      this.commandLineParserResult = commandLineParserResult;
      this.startupServiceRegistry = startupServiceRegistry;
    }

    public async Task<int> RunAsync(CancellationToken cancellationToken)
    {
      // The comparison is ordinal and case-sensitive, so "Import" takes the else branch.
      if (this.commandLineParserResult.Command == "import")
      {
        // The registration must happen before StartAsync so the controller can find these
        // services.
        this.startupServiceRegistry.RegisterInstance(new StartupClientProxy()).AddMigrateCommandStartupServices();
      }
      else
      {
        Logger.ForAssembly(typeof(StartupClientProxy)).Debug("Unrecognized command [{0}.", this.commandLineParserResult.Command);
        // Returning here bypasses the try/finally, so an unrecognised command never starts or
        // stops the controller.
        return 1;
      }

      try
      {
        return await this.startupServiceController.StartAsync(cancellationToken).ConfigureAwait(false) == StartupServiceStartResult.Success ? 0 : 1;
      }
      finally
      {
        // Any exception from StopAsync is logged and swallowed, so it cannot replace the exit code
        // or an exception already thrown by StartAsync.
        try
        {
          // CancellationToken.None lets shutdown run even when the caller's token has already been
          // cancelled.
          await this.startupServiceController.StopAsync(CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
          Logger.ForCurrentType().Exception(ex);
        }
      }
    }
  }
}
