/*
 * Keys for values kept in DynamicSettings; each has the form prefix/name, such as
 * "Server/RescueTimeLastEvaluatedId".
 */
namespace Oblatix.ManicTime.Shared
{
    public static class DynamicSettingKeys
    {
        public const string CoreMigratorSourceChangeLogLastEvaluatedId = "CoreMigrator/SourceChangeLogLastEvaluatedId";
        public const string ServerGoogleCalendarReproductionId = "Server/GoogleCalendarReproductionId";
        public const string ServerRescueTimeLastEvaluatedId = "Server/RescueTimeLastEvaluatedId";
    }
}
