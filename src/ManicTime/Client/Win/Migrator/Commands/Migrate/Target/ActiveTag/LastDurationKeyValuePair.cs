/*
 * Pairs a string key with a TimeSpan, forming one entry in the duration list held by
 * LastTimerDurations.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class LastDurationKeyValuePair
	{
		public string Key { get; set; }

		public TimeSpan Value { get; set; }

		public LastDurationKeyValuePair(string key, TimeSpan value)
		{
			Key = key;
			Value = value;
		}
	}
}
