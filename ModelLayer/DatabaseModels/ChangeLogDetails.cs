/*
 * Holds one property's old and new value for a change, linked by the Guid ChangeLogId to its
 * parent ChangeLog entry, so one change can have several detail rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class ChangeLogDetails
    {
        [Key]
        public long ChangeLogDetailsId { get; set; }
        public Guid ChangeLogId { get; set; }
        [ForeignKey("ChangeLogId")]
        public ChangeLog ChangeLog { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// Old and new values are kept as strings whatever the property's own type.
        /// </summary>
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
