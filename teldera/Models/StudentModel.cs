/*
 * Holds one student's personal and programme details; it has no behaviour, only settable
 * properties.
 */
using System;

namespace teldera.Models
{
    public class StudentModel
    {
        public string entryno { get; set; }
        public string regno { get; set; }
        public string firstname { get; set; }
        /// <summary>
        /// Nullable, so a missing birth date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? dob { get; set; }
        public string gender { get; set; }
        public string nationality { get; set; }
        public string religion { get; set; }
        public string entrymethod { get; set; }
        public string progid { get; set; }
        public string studPhone { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Entry year, programme duration and grading system ID are ints, so they default to 0 when
        /// unset.
        /// </summary>
        public int entryyear { get; set; }
        public string studsesion { get; set; }
        public string home_dist { get; set; }
        public string intake { get; set; }
        public int gradSystemID { get; set; }
        public string othername { get; set; }
        public int duration { get; set; }
        /// <summary>
        /// Photo and signature are stored as strings; this class does not join them to any base
        /// address.
        /// </summary>
        public string photofile { get; set; }
        public string progname { get; set; }
        public string gradSystem { get; set; }
        public string specialisation { get; set; }
        public string signfile { get; set; }
        public string studCampus { get; set; }
    }
}
