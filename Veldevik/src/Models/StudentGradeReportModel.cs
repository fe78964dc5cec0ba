/*
 * Holds one row of a student grade report: a single course's marks, percent and letter grade,
 * together with overall, total and term results for the same student. Scores are decimals and
 * grades are text. CourseOrder and DisplayOrder are two separate int orderings.
 */
using System;
namespace Veldevik.Models
{
    internal class StudentGradeReportModel
    {
        public Guid StudentID { get; set; }
        public string StudentNumber { get; set; }
        public string StudentName { get; set; }
        public int CourseOrder { get; set; }
        public string CourseCode { get; set; }
        public string CourseName { get; set; }
        public decimal CourseMarks { get; set; }
        /// <summary>
        /// CoursePercent is stored beside CourseMarks and MaxScore, and this class does not compute
        /// it from them.
        /// </summary>
        public decimal CoursePercent { get; set; }
        public string LetterGrade { get; set; }
        public decimal MaxScore { get; set; }
        public int DisplayOrder { get; set; }
        public string MarkingPeriodName { get; set; }
        public decimal OverAllMarks { get; set; }
        public decimal OverAllPercent { get; set; }
        public string OverAllGrade { get; set; }
        public decimal MarkingPeriodGPA { get; set; }
        public decimal TotalMarks { get; set; }
        public decimal TotalPercent { get; set; }
        public string TotalGrade { get; set; }
        public decimal TotalGPA { get; set; }
        public string TermName { get; set; }
        public decimal TermMarks { get; set; }
        public decimal TermPercent { get; set; }
        public string TermGrade { get; set; }
        public decimal TermGPA { get; set; }
       
    }
}
