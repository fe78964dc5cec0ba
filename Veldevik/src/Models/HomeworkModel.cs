/*
 * Describes one homework item: names, description, date as both text and a nullable DateTime,
 * course and section identity, teacher, student, and whether attachments exist.
 */
using System;

namespace Veldevik.Models
{
    internal class HomeworkModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// StrDate and Date are separate, and nothing here keeps them in step.
        /// </summary>
        public string StrDate { get; set; }
        public DateTime? Date { get; set; }
        public string CourseCode { get; set; }
        public string CourseName { get; set; }
        public string CourseSectionName { get; set; }
        public Guid SectionCourseID { get; set; }
        public string Teacher { get; set; }
        public bool IsHavingAttachment { get; set; }
        public string StudentName { get; set; }
    }
}
