/*
 * Drives each of a child's tiles through a scripted phone and checks the text the screen renders,
 * including the error alert once the server is gone. Where a screen depends on today's date, the
 * test edits the phone's server data before it opens the tile. Each alert is answered before the
 * next step.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Veldevik.Tests
{
    public class ChildScreenTests
    {
        [Fact]
        public void ProfileShowsTheChildsDetailsAddressAndHealth()
        {
            using var phone = new TestPhone();
            string details = phone.OpenTile("Meera Rao", "Profile");
            Assert.Contains("Student Number: S-0907", details);
            Assert.Contains("Street: Lake Street", phone.Do("tap Address"));
            Assert.Contains("Blood Group: A+", phone.Do("tap Health"));
        }

        [Fact]
        public void CalendarListsTheYearsDaysAndShowsADaysComment()
        {
            using var phone = new TestPhone();
            string calendar = phone.OpenTile("Ravi Rao", "Calendar");
            // The (.|\n)* pattern spans lines, so this checks the order of the three days and the
            // colour tag beside the first two.
            Assert.Matches("Independence Day \\| \\{#FFFF0000\\}(.|\\n)*Sports Day \\| \\{#FF008000\\}(.|\\n)*Republic Day", calendar);
            Assert.Contains("[ALERT] 25-12-2026: Christmas", phone.Do("tap Christmas"));
        }

        /// <summary>A calendar from two months back to the end of next month, with this month's records.</summary>
        static void ThisMonthsRecords(TestPhone phone)
        {
            // The first day of the current month, from which every date below is an offset, so the
            // records fall in whichever month the test runs.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            JObject calendar = (JObject)phone.Server.Data["Calendars"][0];
            // With first the 1st of month M, the calendar runs from the 1st of M-2 to the day
            // before the 1st of M+2, that is, the last day of M+1.
            calendar["StartDate"] = first.AddMonths(-2);
            calendar["EndDate"] = first.AddMonths(2).AddDays(-1);
            var days = (JArray)phone.Server.Data["CalendarDays"];
            // A holiday three days after the first, which the attendance test expects in the
            // holiday colour.
            days.Add(new JObject { ["CalendarID"] = calendar["CalendarID"], ["Date"] = first.AddDays(3), ["IsHoliday"] = true, ["Comments"] = "Founders' Day" });
            var attendance = (JArray)phone.Server.Data["Attendance"];
            // Removes this month's existing attendance rows first; ToList takes a copy, so the
            // loop is not enumerating the array it removes from.
            foreach (JToken old in attendance.Where(a => ((DateTime)a["Date"]).Year == first.Year && ((DateTime)a["Date"]).Month == first.Month).ToList())
                old.Remove();
            // The first student is present on the 2nd and absent with a comment on the 3rd; the
            // second student is absent on the 2nd.
            attendance.Add(new JObject { ["StudentID"] = "57000000-0000-0000-0000-000000000001", ["Date"] = first.AddDays(1), ["Code"] = "Present", ["Comments"] = "" });
            attendance.Add(new JObject { ["StudentID"] = "57000000-0000-0000-0000-000000000001", ["Date"] = first.AddDays(2), ["Code"] = "Absent", ["Comments"] = "Dentist" });
            attendance.Add(new JObject { ["StudentID"] = "57000000-0000-0000-0000-000000000002", ["Date"] = first.AddDays(1), ["Code"] = "Absent", ["Comments"] = "" });
        }

        /// <summary>
        /// The two-digit day of an offset from the first, as the month grid labels its cells; for
        /// example, offset 2 gives 03.
        /// </summary>
        static string Day(DateTime first, int offset) => first.AddDays(offset).ToString("dd");

        [Fact]
        public void AttendanceShowsTodayTheYearAndTheMonthsDays()
        {
            using var phone = new TestPhone();
            ThisMonthsRecords(phone);
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            string month = phone.OpenTile("Ravi Rao", "Attendance");

            // Built with the current culture's month name, followed on the next line by today's
            // status.
            Assert.Contains(DateTime.Now.ToString("MMMM dd, yyyy") + "\nPresent\n", month);
            Assert.Contains("Total days\n120\nPresent days\n115\nAbsent days\n5", month);
            // Days that fall on a Sunday are left out of these checks.
            if (first.AddDays(1).DayOfWeek != DayOfWeek.Sunday)
                Assert.Contains("(tap) " + Day(first, 1) + "  {#FF219457}", month);
            if (first.AddDays(2).DayOfWeek != DayOfWeek.Sunday)
            {
                Assert.Contains("(tap) " + Day(first, 2) + "  {#FFF3540A}", month);
                // Tapping the absent day shows its comment in an alert, which is answered before
                // the next check.
                Assert.Contains("Dentist", phone.Do("tap \"" + Day(first, 2) + "  {#FFF3540A}\""));
                phone.Do("answer Ok");
            }
            if (first.AddDays(3).DayOfWeek != DayOfWeek.Sunday)
                Assert.Contains("(tap) " + Day(first, 3) + "  {#FFF95887}", month);
        }

        [Fact]
        public void AttendanceMovesWithinTheSchoolYearOnly()
        {
            using var phone = new TestPhone();
            ThisMonthsRecords(phone);
            DateTime today = DateTime.Now;
            DateTime first = new DateTime(today.Year, today.Month, 1);
            // A narrower calendar, from the last day of M-2 to the 1st of M+1, so the months that
            // can be reached are M-2 to M+1.
            phone.Server.Data["Calendars"][0]["StartDate"] = first.AddMonths(-1).AddDays(-1);
            phone.Server.Data["Calendars"][0]["EndDate"] = first.AddMonths(1);

            phone.OpenTile("Meera Rao", "Attendance");
            // tap 2 moves one month forward; the first tap reaches M+1, and the second would leave
            // the calendar, so it raises the alert instead.
            Assert.Contains(today.AddMonths(1).ToString("MMMM`yy"), phone.Do("tap 2"));
            Assert.Contains("[ALERT] Information: Out of school calendar year", phone.Do("tap 2"));
            phone.Do("answer Ok");
            // After the alert is answered, the screen still shows M+1.
            Assert.Contains(today.AddMonths(1).ToString("MMMM`yy"), phone.Screen);
            phone.Do("tap 1");
            phone.Do("tap 1");
            // tap 1 moves back through M and M-1 to M-2, which the calendar's last day of M-2
            // still admits; one more tap is refused.
            Assert.Contains(today.AddMonths(-2).ToString("MMMM`yy"), phone.Do("tap 1"));
            Assert.Contains("Out of school calendar year", phone.Do("tap 1"));
        }

        [Fact]
        public void ExamShowsOneExamsPapersAtATime()
        {
            using var phone = new TestPhone();
            string exams = phone.OpenTile("Ravi Rao", "Exam");
            // At first only one exam's papers are shown; picking the second entry of picker 1
            // replaces them with the other exam's papers.
            Assert.Contains("16 | Dec-2026 | Mathematics | 09:00 | - | 11:00", exams);
            Assert.DoesNotContain("Science", exams);
            Assert.DoesNotContain("Physics", exams);
            string unitTest = phone.Do("pick 1 Unit Test 1");
            Assert.Contains("Science | 10:00 | - | 11:00", unitTest);
            Assert.DoesNotContain("Mathematics", unitTest);
        }

        [Fact]
        public void NotesAreNewestFirstAndATapShowsOne()
        {
            using var phone = new TestPhone();
            string notes = phone.OpenTile("Ravi Rao", "Notes");
            // Newest first, the later note sits above the earlier one, and the Science fair note
            // does not appear at all.
            Assert.Matches("09-Dec-2026 \\| Parent-teacher(.|\\n)*01-Dec-2026 \\| Bring the library book", notes);
            Assert.DoesNotContain("Science fair", notes);
            // Element 2 is the second note listed, and tapping it shows the note's text in an
            // alert.
            Assert.Contains("[ALERT] Notes: Bring the library book back.", phone.Do("tap 2"));
        }

        [Fact]
        public void AchievementsAreNewestFirst()
        {
            using var phone = new TestPhone();
            string achievements = phone.OpenTile("Ravi Rao", "Achievement");
            Assert.Matches("21-11-2026 \\| Gold medal(.|\\n)*10-09-2026 \\| Second place", achievements);
            Assert.DoesNotContain("debate", achievements);
        }

        [Fact]
        public void ReportCardListsTheReportsAndOpensOne()
        {
            using var phone = new TestPhone();
            string terms = phone.OpenTile("Ravi Rao", "Report Card");
            // The term heading is followed by the numbered buttons [3] and [4].
            Assert.Matches("Term 1\\n\\[3\\] Button \"CCE\".*\\n\\[4\\] Button \"Academics\"", terms);
            string report = phone.Do("tap Academics");
            Assert.Contains("Report card: Ravi Rao", report);
            Assert.Contains("Mathematics | 91 | A1", report);
            Assert.DoesNotContain("Art", report);
            phone.Do("back");
            phone.Do("tap Marking Period Report");
            // Quarter 1 of the marking period report shows a different mark for the same subject
            // than the term report.
            Assert.Contains("Mathematics | 45 | A1", phone.Do("tap Quarter 1"));
        }

        [Fact]
        public void GradesPickersFilterTheirTables()
        {
            using var phone = new TestPhone();
            string term = phone.OpenTile("Ravi Rao", "Grade");
            // The term view puts the subject, the mark and the grade on separate lines.
            Assert.Matches("MATH.*\\n45\\nA1\\nENG.*\\n41\\nA2", term);
            // Choosing Quarter 2 filters the table to that period, which leaves ENG out.
            Assert.Matches("MATH.*\\n47\\nA1", phone.Do("pick \"Select Marking Period\" Quarter 2"));
            Assert.DoesNotContain("ENG", phone.Screen);
            string marking = phone.Do("tap Marking Period Grade");
            Assert.Contains("45/A1", marking);
            Assert.Contains("39/B1", marking);

            // Switches between the two views and their pickers, then checks that the term picker
            // still filters after the round trip.
            phone.Do("tap Term Based Grade");
            phone.Do("pick \"Select Marking Period\" Quarter 1");
            phone.Do("tap Marking Period Grade");
            phone.Do("pick \"Select marking\" Quarter 2");
            phone.Do("tap Term Based Grade");
            Assert.Matches("MATH.*\\n39\\nB1", phone.Do("pick \"Select Term\" Term 2"));
        }

        [Fact]
        public void ChildScreensSayWhenTheServerCannotBeReached()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Homework");
            // Disposing the server after the tile has opened makes every later request fail.
            phone.Server.Dispose();
            Assert.Contains("[ALERT] Error", phone.Do("tap Download"));
            phone.Do("answer Ok");
            // Two backs return to the child's tiles, and each tile is then tapped in turn.
            phone.Do("back");
            phone.Do("back");
            foreach (string tile in new[] { "Calendar", "Exam", "Report Card" })
            {
                Assert.Contains("[ALERT] Error", phone.Do("tap \"" + tile + "\""));
                phone.Do("answer Ok");
                phone.Do("back");
            }
        }

        [Fact]
        public void HomeworkShowsItsDescriptionAndDownloadsAnAttachment()
        {
            using var phone = new TestPhone();
            string homework = phone.OpenTile("Ravi Rao", "Homework");
            Assert.Matches("Essay: My Village(.|\\n)*Fractions worksheet", homework);
            Assert.DoesNotContain("Lab record", homework);
            Assert.Contains("[ALERT] Description: Solve the 20 problems", phone.Do("tap Fractions"));
            phone.Do("answer Ok");
            phone.Do("tap Download");
            phone.Do("tap fractions.txt");
            // The attachment is saved in the phone's download folder with its exact content, and
            // the output log records the save.
            Assert.Equal("1/2 + 1/4 = ?\n", File.ReadAllText(Path.Combine(phone.Phone.DownloadFolder, "fractions.txt")));
            Assert.Contains("saved to Downloads: fractions.txt", phone.Output.ToString());
        }

        [Fact]
        public void PocketMoneyShowsTheBalanceCollectionsAndExpenses()
        {
            using var phone = new TestPhone();
            string balance = phone.OpenTile("Ravi Rao", "Pocket Money");
            // Each label, its colon and its value sit on their own lines.
            Assert.Contains("Balance\n:\n1250\nCollection\n:\n2000", balance);
            Assert.Matches("PM-154(.|\\n)*PM-101", balance);
            string expenses = phone.Do("tap Expenses");
            Assert.Contains("750", expenses);
            Assert.Matches("Stationery(.|\\n)*Canteen", expenses);
        }

        [Fact]
        public void AnnouncementCardsOpenTheirAttachments()
        {
            using var phone = new TestPhone();
            string cards = phone.OpenTile("Meera Rao", "Announcement");
            Assert.Contains("Annual Day", cards);
            Assert.Contains("Winter break", cards);
            // Tapping a card lists its attachment's name, and tapping that name saves the file to
            // downloads.
            Assert.Contains("annual-day.txt", phone.Do("tap Annual Day"));
            phone.Do("tap annual-day.txt");
            Assert.True(File.Exists(Path.Combine(phone.Phone.DownloadFolder, "annual-day.txt")));
        }
    }
}
