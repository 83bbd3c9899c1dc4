/*
 * Stores a graph for a report, linked through MRRReportId to MRRReports, with a graph type id, a
 * title, X and Y strings and graph data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class MRRGraphs
    {
        [Key]
        public long MRRGraphId { get; set; }
        public long MRRReportId { get; set; }
        [ForeignKey("MRRReportId")]
        public MRRReports MRRReports { get; set; }
        /// <summary>
        /// MRRGraphTypeId is a bare int not tied to any enum here.
        /// </summary>
        public int MRRGraphTypeId { get; set; }
        public string GraphTitle { get; set; }
        public string MRRGraphX { get; set; }
        public string MRRGraphY { get; set; }
        /// <summary>
        /// GraphData is a plain string, so any structure the graph needs is held as text.
        /// </summary>
        public string GraphData { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
