/*
 * Represents one chat message between a parent and a teacher. IsParent decides which template
 * ChatDataTemplateSelector picks for it, and each message can carry a nested list of further
 * messages.
 */
using System;
using System.Collections.Generic;

namespace Veldevik.Models
{
   public class PortalParentCommunication
    {
        public Guid ID { get; set; }
        public Guid EmployeeID { get; set; }
        public Guid ParentID { get; set; }
        public bool Status { get; set; }
        public Guid CommunicationID { get; set; }
        public bool IsParent { get; set; }
        public bool IsTeacher { get; set; }
        public string Message { get; set; }
        public DateTime? Date { get; set; }
        public List<PortalParentCommunication> AssignedTeacherCommunicationList { get; set; }
        /// <summary>
        /// Returns a new empty list on each call and does not read
        /// AssignedTeacherCommunicationList.
        /// </summary>
        public List<PortalParentCommunication> GetMessages()
        {
            return new List<PortalParentCommunication>();
        }
    }
}
