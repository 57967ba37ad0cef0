/*
 * Holds a tag array and a note string in read-only fields that are exposed through getter-only
 * properties.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
	
	public class TagNoteCombination
	{
		private readonly string[] tags;
		
		private readonly string notes;

		/// <summary>
		/// Returns the stored array itself, so callers can still change its elements.
		/// </summary>
		public string[] Tags => tags;


		public string Notes => notes;


		public TagNoteCombination(string[] tags, string notes)
		{
			this.tags = tags;
			this.notes = notes;
		}
	}
}
