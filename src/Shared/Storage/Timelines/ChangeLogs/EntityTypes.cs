/*
 * Entity kinds a change touches; order fixes their serialized numbers.
 */
namespace Shared.Storage.Timelines.ChangeLogs
{
    public enum EntityTypes
    {
        Activity,
        Group,
        GroupList,
        Folder
    }
}
