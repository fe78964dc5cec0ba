// Part of the school server stand-in: complaints and their lookup values, the child's teachers
// and the messages between a parent and a teacher.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        void RegisterMessages()
        {
            targets["PortalComplaintList"] = c => new JArray(Where("Complaints", ("ParentID", c.Param["ParentId"]),
                ("SchoolID", c.Param["SchoolID"]), ("SchoolYearID", c.Param["SchoolYearID"])));
            targets["PortalLookUpDetailList"] = c => new JArray(Where("Lookups", ("MasterName", c.Param["LookupCriteria"])));
            targets["PortalComplaint/insert"] = c =>
            {
                JObject complaint = c.Param;
                complaint["CompalintID"] = Guid.NewGuid();
                complaint["ComplaintNumber"] = "C-" + (1001 + Table("Complaints").Count);
                complaint["StudentID"] = c.Session["ActiveStudentId"];
                complaint["Status"] = "Open";
                complaint["ResolvedDate"] = null;
                Table("Complaints").Add(complaint);
                return Changed(complaint);
            };
            targets["PortalComplaint/update"] = c =>
            {
                JObject complaint = Where("Complaints", ("CompalintID", c.Param["CompalintID"])).FirstOrDefault();
                if (complaint == null || Same(complaint["Status"], "Resolved"))
                    return complaint;
                foreach (string field in new[] { "Description", "ComplaintOnID", "DetailID", "ComplaintDate", "Email", "PhoneNumber" })
                    complaint[field] = c.Param[field];
                return Changed(complaint);
            };
            targets["TeacherInformationList"] = c => new JArray(Table("Teachers").Cast<JObject>()
                .Where(t => t["Students"].Any(s => Same(s, c.Param["StudentID"]))).Select(t => new JObject { ["TeacherID"] = t["TeacherID"], ["TeacherName"] = t["TeacherName"] }));
            targets["PortalParentCommunicationList"] = c => new JArray(Where("ParentMessages", ("ParentID", c.Param["ParentID"]), ("EmployeeID", c.Param["EmployeeID"]))
                .OrderBy(m => (DateTime)m["Date"]));
            targets["PortalParentCommunication/insert"] = c =>
            {
                c.Param["ID"] = Guid.NewGuid();
                Table("ParentMessages").Add(c.Param);
                return Changed(c.Param);
            };
        }

        /// <summary>Writes the store back and answers the record changed.</summary>
        JToken Changed(JToken record)
        {
            Save();
            return record;
        }
    }
}
