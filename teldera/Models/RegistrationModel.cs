/*
 * Holds one student's registration record for a semester, with its statuses stored as free-form
 * strings.
 */
using System;

namespace teldera.Models
{
    public class RegistrationModel
    {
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
        /// Nullable, so a record without a clearance date can hold null.
        /// </summary>
        public DateTime? examClearanceDate { get; set; }
        public string clearedBy { get; set; }
        public string registeredBy { get; set; }
        /// <summary>
        /// Built on each read; acad_year "Y" with semester 2 gives "Y, SEM 2", and a null year
        /// gives ", SEM 2".
        /// </summary>
        public string acad_details { get {
                return $"{acad_year}, SEM {semester}";
            } }
    }
}
