/*
 * Target-side holder for the name of the last active tag controller.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag {
    public class LastActiveTagController {
        public string Name { get; set; }
        public LastActiveTagController(string name) {
            Name = name;
        }
    }
}
