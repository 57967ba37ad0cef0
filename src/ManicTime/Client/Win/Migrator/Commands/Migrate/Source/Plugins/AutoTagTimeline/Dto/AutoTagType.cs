/*
 * Three-valued enum with implicit values 0, 1 and 2, so an unset field reads Regular.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    public enum AutoTagType
    {
        Regular,
        Absorb,
        Append
    }
}
