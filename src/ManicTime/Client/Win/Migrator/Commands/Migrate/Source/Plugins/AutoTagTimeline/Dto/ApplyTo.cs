/*
 * Three-valued enum numbered implicitly 0 to 2 in declaration order, so default(ApplyTo) is All.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    public enum ApplyTo
    {
        All,
        Selected,
        NotSelected
    }
}
