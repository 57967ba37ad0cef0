/*
 * Three-valued enum numbered implicitly from 0, so default(ApproveServerTagsType) is None.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public enum ApproveServerTagsType
    {
        None,
        Warn,
        Strict
    }
}
