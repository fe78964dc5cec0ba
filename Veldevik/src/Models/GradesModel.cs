/*
 * Holds one course's marks and grade for a term and a marking period, with flags telling whether
 * the row belongs to a CCE report or an academic report.
 */
using System;

namespace Veldevik.Models
{
    internal class GradesModel
    {
        public string CourseName { get; set; }
        public string Marks { get; set; }
        public string Grade { get; set; }
        public Guid TermID { get; set; }
        public string TermName { get; set; }
        public Guid MarkingPeriodID { get; set; }
        public string MarkingPeriodName { get; set; }
        public bool IsCCEReport { get; set; }
        public bool IsAcademicReport { get; set; }
    }
}
