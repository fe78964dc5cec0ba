/*
 * Pairs a subject and its teacher with one exam's ID, name, time string and optional date.
 */
using System;

namespace Veldevik.Models
{
   internal class CoursesModel
    {
        public string Subject { get; set; }
        public string TeacherName { get; set; }
        public Guid ExamID { get; set; }
        public string ExamName { get; set; }
        public string ExamTime { get; set; }
        public DateTime? ExamDate { get; set; }
        
    }
}
