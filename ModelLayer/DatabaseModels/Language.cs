/*
 * Describes a language keyed by LanguageID, with its display name and two separate codes,
 * LanguageCode and DataSetLanguageCode.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Language
    {
        [Key]
        public long LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageCode { get; set; }
        public string DataSetLanguageCode { get; set; }
        /// <summary>
        /// IsStatus starts false on a new object; PressRelease rows reach this class through their
        /// LanguageId foreign key.
        /// </summary>
        public bool IsStatus { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
