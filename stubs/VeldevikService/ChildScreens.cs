// Part of the school server stand-in: the child's screens, each answer filtered by the ids the
// session carries, and the report card page at /reportcard.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        void RegisterChildScreens()
        {
            targets["PortalCalendarList"] = c => new JArray(Where("Calendars", ("SchoolID", c.Param["SchoolID"]), ("SchoolYearID", c.Param["SchoolYearID"])));
            targets["PortalCalendarDetailList"] = CalendarDays;
            targets["PortalAttendanceList"] = c => new JArray(OfStudent(c, "Attendance").Where(a =>
                ((DateTime)a["Date"]).Year == (int)c.Param["AttendanceYear"] && ((DateTime)a["Date"]).Month == (int)c.Param["AttendanceMonth"]));
            targets["PortalExamList"] = c => new JArray(OfStudent(c, "Exams"));
            targets["PortalReportCardList"] = c => new JArray(OfStudent(c, "ReportCards").Where(r => Same(r["Tab"], Tab(c))));
            targets["PortalStudentGradeReportList"] = c => new JArray(OfStudent(c, "GradeReports"));
            targets["PortalHomeWorkList"] = c => new JArray(OfStudent(c, "Homework"));
            targets["PortalHomeWorkAttachmentList"] = c => new JArray(Where("HomeworkAttachments", ("HomeWorkID", c.Param["HomeWorkID"])));
            targets["PortalDiaryList"] = c => new JArray(OfStudent(c, "Diary").OrderByDescending(d => (DateTime)d["Date"]));
            targets["PortalAddressList"] = c => new JArray(OfStudent(c, "Children").Select(child => new JObject { ["HouseNumber"] = child["HouseNumber"],
                ["Street"] = child["Street"], ["Addres"] = child["Address"], ["City"] = child["City"], ["ZipCode"] = child["ZipCode"], ["IsHome"] = true }));
            targets["PortalAchievementList"] = c => new JArray(OfStudent(c, "Achievements"));
            targets["PortalPocketMoneyList"] = c => new JArray(OfStudent(c, "PocketMoney").Where(r => Same(r["Tab"], Tab(c))));
            targets["ChildrenDashBorad"] = c => new JObject { ["AnnouncementList"] = new JArray(Where("Announcements", ("SchoolYearID", c.Param["SchoolYearID"]))) };
            targets["PortalAttachmentList"] = c => new JArray(Where("Attachments",
                ("AttachmentType", ((Veldevik.EAttachmentType)(int)c.Param["EAttachmentType"]).ToString()), ("AnnouncementID", c.Param["AnnousementID"])));
            app.MapGet("/reportcard", ReportCard);
        }

        System.Collections.Generic.IEnumerable<JObject> OfStudent(Call c, string table) =>
            Where(table, ("StudentID", c.Param["ActiveStudentId"]));

        static string Tab(Call c) => ((Veldevik.ActiveTab)(int)c.Param["SelectedTab"]).ToString();

        /// <summary>Every date of the calendar's school year, with the holidays and comments the school entered.</summary>
        JToken CalendarDays(Call c)
        {
            JObject calendar = Where("Calendars", ("CalendarID", c.Param["StudentCalendarID"])).FirstOrDefault();
            var days = new JArray();
            if (calendar == null) return days;
            var entered = Where("CalendarDays", ("CalendarID", calendar["CalendarID"])).ToDictionary(d => ((DateTime)d["Date"]).Date);
            for (DateTime day = (DateTime)calendar["StartDate"]; day <= (DateTime)calendar["EndDate"]; day = day.AddDays(1))
                days.Add(entered.TryGetValue(day, out JObject e) ? e
                    : new JObject { ["CalendarID"] = calendar["CalendarID"], ["Date"] = day, ["IsHoliday"] = false, ["Comments"] = null });
            return days;
        }

        /// <summary>The child's results of one report (a term's or a marking period's), as a page.</summary>
        Task ReportCard(HttpContext http)
        {
            var q = http.Request.Query;
            JObject child;
            JObject[] results;
            lock (gate)
            {
                child = Where("Children", ("StudentID", (string)q["SID"])).FirstOrDefault();
                results = Where("ReportCardResults", ("StudentID", (string)q["SID"]), ("ReportID", (string)q["MID"]),
                    ("SchoolYearID", (string)q["SYID"]), ("RC", (string)q["RC"])).ToArray();
            }
            var page = new StringBuilder("<html><body><h1>Report card: " + WebUtility.HtmlEncode((string)child?["StudentName"] ?? "unknown student") + "</h1>");
            page.Append("<h2>" + WebUtility.HtmlEncode(q["RC"]) + "</h2><table><tr><th>Course</th><th>Marks</th><th>Grade</th></tr>");
            foreach (JObject r in results)
                page.Append("<tr><td>" + WebUtility.HtmlEncode((string)r["Course"]) + "</td><td>" + r["Marks"] + "</td><td>" + WebUtility.HtmlEncode((string)r["Grade"]) + "</td></tr>");
            page.Append(results.Length == 0 ? "</table><p>No results.</p></body></html>" : "</table></body></html>");
            http.Response.ContentType = "text/html";
            return http.Response.WriteAsync(page.ToString());
        }
    }
}
