/*
 * Records one change to a row of some table, named by TableName and RecordId, under a Guid key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class ChangeLog
    {
        [Key]
        public Guid ChangeLogId { get; set; }
        public string TableName { get; set; }
        public long RecordId { get; set; }
        public string Title { get; set; }
        public string ChangeType { get; set; }
        public DateTime ChangeDate { get; set; }
        /// <summary>
        /// UserId is nullable, so a change may carry no user; when set, it points through the
        /// foreign key to a Registration row.
        /// </summary>
        public long? UserId { get; set; }
        [ForeignKey("UserId")]
        public Registration Registration { get; set; }
    }
}
