/*
 * Describes one announcement with heading, message, type, optional start and end dates, and flags
 * for audience, mailing, download and dashboard display.
 */
using System;
namespace Veldevik.Models
{
    public class AnnouncementsModel
    {
        public Guid ID { get; set; }
        public Guid ExamID { get; set; }
        public string Heading { get; set; }
        public string Message { get; set; }
        public string AnnouncementType { get; set; }
        public Guid AnnouncementID { get; set; }
        /// <summary>
        /// Start and end dates are nullable, so an announcement may have no date range.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsForParent { get; set; }
        public bool IsForStaff { get; set; }
        public bool IsMailing { get; set; }
        public bool IsDownload { get; set; }
        public bool IsForDashBoard { get; set; }
        public bool IsPhonePublsih { get; set; }
    }
}
