/*
 * Adds nothing to TagNoteCombination but gives the stopwatch's tags and notes their own document
 * type.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class LastStopwatchTag : TagNoteCombination
	{
		public LastStopwatchTag(string[] tags, string notes) : base(tags, notes)
		{
			
		}
	}
}
