/*
 * Wraps a list of key-duration pairs so that LastActiveTagDatabase can write it as one document.
 * The constructor keeps the list reference it is given.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class LastTimerDurations
	{
		public List<LastDurationKeyValuePair> DurationList { get; set; }

		public LastTimerDurations(List<LastDurationKeyValuePair> durationList)
		{
			DurationList = durationList;
		}
	}
}
