/*
 * Two records: CommunicationModel carries one complaint with its number, complainer, contact
 * details, status and dates, and ComplaintsOn is a code and description pair with detail and
 * master IDs.
 */
using System;

namespace Veldevik.Models
{
    public class CommunicationModel
    {
        public Guid CompalintID { get; set; }
        public Guid ComplaintOnID { get; set; }
        public Guid DetailID { get; set; }
        public Guid ParentID { get; set; }
        public Guid SchoolID { get; set; }
        public Guid SchoolYearID { get; set; }
        public Guid EmployeeID { get; set; }
        public string ComplaintNumber { get; set; }
        public string ComplainerName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// DescriptionTurnCated is set independently of Description, and nothing here derives it.
        /// </summary>
        public string DescriptionTurnCated { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string Status { get; set; }
        public string PortalKey { get; set; }
        /// <summary>
        /// Both dates are nullable and may be left unset.
        /// </summary>
        public DateTime? ComplaintDate { get; set; }
        public DateTime? ResolvedDate { get; set; }
        public string CreatedBy { get; set; }
    }
    public class ComplaintsOn
    {
        public Guid DetailID { get; set; }
        public Guid MasterID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
