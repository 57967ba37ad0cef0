/*
 * Holds two tag-and-note combinations, one for work and one for break, which LastActiveTagDatabase
 * writes together as one document.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class LastPomodoroTag
	{
		public TagNoteCombination WorkTag { get; set; }

		public TagNoteCombination BreakTag { get; set; }

		public LastPomodoroTag(TagNoteCombination workTag, TagNoteCombination breakTag)
		{
			WorkTag = workTag;
			BreakTag = breakTag;
		}
	}
}
