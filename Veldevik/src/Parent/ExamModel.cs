/*
 * Carries one exam's identifier, exam and course names, and date and time, with no logic of its
 * own; date and time appear both typed and as strings.
 */
namespace Veldevik.Parent
{
    public class ExamModel
    {
        public System.Guid ExamID { get; set; }
        public string ExamName { get; set; }
        public string CourseName { get; set; }
        public string StrExamDate { get; set; }
        public string StrExamTime { get; set; }
        /// <summary>
        /// Nullable, so an exam without a date holds null; nothing in this class keeps it
        /// consistent with StrExamDate.
        /// </summary>
        public System.DateTime? ExamDate { get; set; }
        public string ExamTime { get; set; }
        public string ExamStartTime { get; set; }
        public string ExamEndTime { get; set; }
    }
}
