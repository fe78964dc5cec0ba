/*
 * Criteria values naming a course section, employee, parent and student, with IsViewed held as an
 * int rather than a bool.
 */
using System;

namespace Veldevik.Models
{
    public class ParentCommunicationCriteria
    {
        public Guid CourseSectionID { get; set; }
        public Guid EmployeeID { get; set; }
        public Guid ParentID { get; set; }
        public Guid StudentID { get; set; }
        public int IsViewed { get; set; }
    
    }
}
