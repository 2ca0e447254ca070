/*
 * Combines a student's CGPA and balance with the same registration fields as the registration
 * record, plus a study summary line.
 */
using System;

namespace teldera.Models
{
    public class SummaryDataModel
    {
        public double cgpa { get; set; }
        public string bal { get; set; }
        public int ID { get; set; }
        public string regno { get; set; }
        public string acad_year { get; set; }
        public int semester { get; set; }
        public string regstatus { get; set; }
        public int studyyear { get; set; }
        public string id_cardStatus { get; set; }
        public string residence_status { get; set; }
        public string reg_CardStatus { get; set; }
        public string examClearance { get; set; }
        /// <summary>
        /// Typed as Object rather than DateTime?, so whatever value is assigned is kept without
        /// conversion.
        /// </summary>
        public Object examClearanceDate { get; set; }
        public string clearedBy { get; set; }
        public string registeredBy { get; set; }
        /// <summary>
        /// Built on each read; studyyear 3, semester 1 and acad_year "Y" give "YEAR 3, SEM 1 Y".
        /// </summary>
        public string study_summary { get {
                return $"YEAR {this.studyyear}, SEM {this.semester} {this.acad_year}";
            } }
    }
}
