/*
 * Converts between the stored change log document and SqlChangeLog in both directions through
 * implicit operators, so either type can be assigned where the other is expected. A null converts
 * to a null. Id is the document id, and the other properties copy the ChangeLog fields one for
 * one.
 */
using Shared.Storage.Timelines.ChangeLogs;

namespace Shared.Storage.Databases.Sql.Timelines.Dto
{
    /// <summary>
    /// Stored form of a change log: one document per change log, keyed by its name.
    /// </summary>
    public class ChangeLogDto
    {
        /// <summary>
        /// When the document is read, Id is filled from the document's row id, because
        /// SqlDocumentDatabase configures it as the id property.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public RandomSequence StartSequence { get; set; }
        public RandomSequence EndSequence { get; set; }
        public RandomSequence LastSequence { get; set; }
        public int LastChangeId { get; set; }

        public static implicit operator SqlChangeLog(ChangeLogDto dto)
        {
            return dto == null ? null : new SqlChangeLog(dto.Id, new ChangeLog(dto.Name, dto.StartSequence, dto.EndSequence, dto.LastSequence, dto.LastChangeId));
        }

        public static implicit operator ChangeLogDto(SqlChangeLog changeLog)
        {
            return changeLog == null ? null : new ChangeLogDto
            {
                Id = changeLog.Id,
                Name = changeLog.ChangeLog.Name,
                StartSequence = changeLog.ChangeLog.StartSequence,
                EndSequence = changeLog.ChangeLog.EndSequence,
                LastSequence = changeLog.ChangeLog.LastSequence,
                LastChangeId = changeLog.ChangeLog.LastChangeId,
            };
        }
    }
}
