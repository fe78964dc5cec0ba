/*
 * Two shapes: CalendarModel names a calendar with a code and an optional date range, and
 * CalendarListModel marks single dates of a calendar with comments and a holiday flag.
 */
using System;

namespace Veldevik.Models
{
    internal class CalendarModel
    {
        public Guid CalendarID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string CalendarDateRange { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    internal class CalendarListModel
    {
        public Guid CalendarID { get; set; }
        public string Comments { get; set; }
        public DateTime? Date { get; set; }
        public bool IsHoliday { get; set; }
    }

}
