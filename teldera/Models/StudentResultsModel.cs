/*
 * Holds one course result for a student, with its score, grade, grade points and credit units.
 */
namespace teldera.Models
{
    public class StudentResultsModel
    {
        /// <summary>
        /// Computed on each read from courseid and coursename; "C1" and "Intro" give "C1: Intro",
        /// and null parts become empty text.
        /// </summary>
        public string courseinfo { get {
                return $"{courseid}: {coursename}";
            } }
        public string coursename { get; set; }
        public int ID { get; set; }
        public string regno { get; set; }
        public string courseid { get; set; }
        public int semester { get; set; }
        public string acad { get; set; }
        public int studyyear { get; set; }
        public int score { get; set; }
        public string grade { get; set; }
        public double gradept { get; set; }
        public double gpa { get; set; }
        public string result_comment { get; set; }
        public double CreditUnits { get; set; }
        public string progid { get; set; }
    }
}
