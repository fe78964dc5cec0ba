/*
 * A teacher's ID and name; ParentInbox opens a conversation from it.
 */
using System;

namespace Veldevik.Models
{
    public class TeacherInformation
    {
        public Guid TeacherID { get; set; }
        public string TeacherName { get; set; }
    }
}
