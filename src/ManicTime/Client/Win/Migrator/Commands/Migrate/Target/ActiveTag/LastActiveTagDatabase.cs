/*
 * Stores the four last-active-tag document types in a shared DocumentDatabase. The constructor
 * registers a configuration for each type, so it runs before any write can. Each of the four async
 * methods then passes its one document, with the caller's cancellation token, to the database's
 * CreateAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class LastActiveTagDatabase : ILastActiveTagDatabase
	{
		private readonly DocumentDatabase documentDatabase;

		public LastActiveTagDatabase(DocumentDatabase documentDatabase)
		{
			this.documentDatabase = documentDatabase;
			// Because the types are registered in the constructor, every later CreateAsync call
			// from this class is for a type that is already configured.
			documentDatabase.Configure(DocumentConfiguration.Create<LastActiveTagController>());
			documentDatabase.Configure(DocumentConfiguration.Create<LastStopwatchTag>());
			documentDatabase.Configure(DocumentConfiguration.Create<LastPomodoroTag>());
			documentDatabase.Configure(DocumentConfiguration.Create<LastTimerDurations>());
		}

		public async Task UpdateLastActiveTagControllerAsync(LastActiveTagController lastActiveTagController, CancellationToken cancellationToken)
		{
			// ConfigureAwait(false) lets the continuation run without returning to the caller's
			// synchronization context.
			await documentDatabase.CreateAsync(lastActiveTagController, cancellationToken).ConfigureAwait(false);
		}
		
		public async Task UpdateLastStopwatchTagAsync(LastStopwatchTag lastStopwatchTag, CancellationToken cancellationToken)
		{
			await documentDatabase.CreateAsync(lastStopwatchTag, cancellationToken).ConfigureAwait(false);
		}
		
		public async Task UpdateLastPomodoroTagAsync(LastPomodoroTag lastPomodoroTag, CancellationToken cancellationToken)
		{
			await documentDatabase.CreateAsync(lastPomodoroTag, cancellationToken).ConfigureAwait(false);
		}
		
		public async Task UpdateLastTimerDurationsAsync(LastTimerDurations lastTimerDurations, CancellationToken cancellationToken)
		{
			await documentDatabase.CreateAsync(lastTimerDurations, cancellationToken).ConfigureAwait(false);
		}
	}
}
