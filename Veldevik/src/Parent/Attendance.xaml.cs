/*
 * Shows the selected child's attendance as a month grid whose day cells are coloured from calendar
 * entries and attendance records fetched from the server. The constructor binds the header labels
 * and starts GetAttendance, which loads the calendar entries, draws the current month through
 * SetCalendarTemplate and then records the first and last entry dates as the browsing range. Each
 * redraw rebuilds the shared calendar list of cell texts with SetEmptyDay and SetMonthlyDay,
 * clears old cells, fetches that month's attendance and adds one Frame per cell.
 * ChangeMonth_Clicked moves caltoday one month at a time within that range and redraws. Every
 * request serializes the shared SelectedChildData.SessionDetails, so its student, calendar, month
 * and year fields must be set before each fetch.
 */
using Veldevik.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldevik.Parent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Attendance : ContentPage
    {
        /// <summary>
        /// Cell texts for the month being drawn: one empty string per leading blank, then two-digit
        /// day numbers "01" up to the last day. Every SetCalendarTemplate call rebuilds it.
        /// </summary>
        List<string> calendar = new List<string>();
        /// <summary>
        /// Calendar entries for the student's first calendar, loaded by GetAttendance and narrowed
        /// to one month on each redraw. An entry marks a day as a holiday only when its IsHoliday
        /// is set.
        /// </summary>
        List<CalendarListModel> holidayList = new List<CalendarListModel>();
        /// <summary>
        /// Attendance records for the most recently fetched month; each redraw replaces them.
        /// </summary>
        List<AttendanceModel> attendancelist = new List<AttendanceModel>();
        DateTime today;
        /// <summary>
        /// Month currently on screen. Only its year and month are read, so a day changed by
        /// AddMonths clamping does no harm.
        /// </summary>
        DateTime caltoday;
        /// <summary>
        /// Step applied by ChangeMonth_Clicked. A tap parameter other than next or previous leaves
        /// the last step in place, which is 0 before any tap.
        /// </summary>
        int changemonthcounter;
        /// <summary>
        /// Bounds for month browsing, taken from the earliest and latest calendar entries. They
        /// stay DateTime.MinValue until GetAttendance sets them.
        /// </summary>
        DateTime holidayStartDate;  
        DateTime holidayEndDate;

        HttpFactory httpFactory = new HttpFactory();
        /// <summary>
        /// Read from the shared static when the page is created, so a child chosen later does not
        /// change this page.
        /// </summary>
        ChildrenDetails selectedchild = SelectedChildData.SelectedChild;

        public Attendance()
        {
            
            InitializeComponent();
            
            // today stays fixed as the first month drawn, while caltoday moves with month changes.
            today = DateTime.Now;
            caltoday = DateTime.Now;
            Today.BindingContext = today;
            CalendarHeader.BindingContext = caltoday;
            // GetAttendance is async void and not awaited. The constructor carries on as soon as
            // the first request is pending, and the grid fills in later.
            GetAttendance();

            childdetails.BindingContext = selectedchild;
            if (selectedchild.TodayAttendace == null)
            {
                todayAttendance.Text = "Not marked";
            }
            else
            {
                todayAttendance.Text = selectedchild.TodayAttendace;
            }
        }

        //ONLY FOR CALENDAR
        private async void GetAttendance()
        {
            try
            {
                // SessionDetails is one shared object serialized as the body of every request
                // here, so the active student is written into it before the first fetch.
                SelectedChildData.SessionDetails.ActiveStudentId = SelectedChildData.SelectedChild.StudentID;
                List<CalendarModel> calendardetail = await httpFactory.GetDataAsync<List<CalendarModel>>("PortalCalendarList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // Only the first calendar returned is used. An empty list throws here and the
                // catch shows the error and leaves holidayList empty.
                SelectedChildData.SessionDetails.StudentCalendarID = calendardetail[0].CalendarID;
                // The current month and year go into the session before the entry list is
                // requested. SetCalendarTemplate later overwrites them with the month it draws.
                SelectedChildData.SessionDetails.AttendanceMonth = DateTime.Today.Month;
                SelectedChildData.SessionDetails.AttendanceYear = DateTime.Today.Year;
                holidayList = await httpFactory.GetDataAsync<List<CalendarListModel>>("PortalCalendarDetailList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // SetCalendarTemplate returns at its own await, so the bounds below are set before
                // the attendance fetch finishes.
                SetCalendarTemplate(today);

                // Sorted by date so the first and last elements are the earliest and latest
                // entries. OfType also drops null elements.
                List<CalendarListModel> orderedholidaylist = holidayList.OfType<CalendarListModel>().OrderBy(o => o.Date).ToList();
                if (orderedholidaylist.Count != 0)
                {
                    // Rebuilt from year, month and day alone, so any time of day in the entry is
                    // dropped. Only the year and month are compared later.
                    holidayStartDate = new DateTime(Convert.ToInt16(orderedholidaylist[0].Date?.Year), Convert.ToInt16(orderedholidaylist[0].Date?.Month), Convert.ToInt16(orderedholidaylist[0].Date?.Day));
                    holidayEndDate = new DateTime(Convert.ToInt16(orderedholidaylist[orderedholidaylist.Count - 1].Date?.Year), Convert.ToInt16(orderedholidaylist[orderedholidaylist.Count - 1].Date?.Month), Convert.ToInt16(orderedholidaylist[orderedholidaylist.Count - 1].Date?.Day));
                }
            }
            catch (Exception ex)
            {
                // A failed request leaves holidayList empty and the bounds unset, so no day cells
                // are drawn and every month change is refused.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        //For testing attendance
        private void Day_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Picks one of two fixed alerts by the tapped Frame's HasShadow and reads no
                // calendar or attendance data. A sender that is not a Frame throws, and the empty
                // catch hides it.
                if (!((Frame)sender).HasShadow)
                {
                    DisplayAlert("Monday, 4-Sep-2017", "Reason for absent", "Ok");
                }
                else
                {
                    DisplayAlert("Wednesday, 20-Sep-2017", "Holiday Description", "Ok");
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Changes month in calendar
        private void ChangeMonth_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The tap parameter is compared case-insensitively with next and previous. A null
                // parameter or a non-tap event throws before caltoday moves, and the empty catch
                // leaves the month unchanged.
                var tappedEventArgs = (TappedEventArgs)e;

                if (tappedEventArgs.Parameter.ToString().ToLower() == "next")
                {
                    changemonthcounter = 1;
                }
                else if (tappedEventArgs.Parameter.ToString().ToLower() == "previous")
                {
                    changemonthcounter = -1;
                }

                caltoday = caltoday.AddMonths(changemonthcounter);

                // The displayed month is accepted only while it lies between the months of the
                // first and last dated calendar entries. If no entries loaded, both bounds stay
                // DateTime.MinValue, so every month change is refused.
                if ((caltoday.Year * 12 + caltoday.Month >= holidayStartDate.Year * 12 + holidayStartDate.Month) && (caltoday.Year * 12 + caltoday.Month <= holidayEndDate.Year * 12 + holidayEndDate.Month))
                {
                    // Header and grid change only for an accepted month. On refusal the screen
                    // keeps the previous month.
                    CalendarHeader.BindingContext = caltoday;
                    SetCalendarTemplate(caltoday);
                }
                else
                {
                    // A refused move is undone by stepping the other way, which returns caltoday
                    // to the month still on screen. A clamped day may differ, as with 31 January
                    // going to 28 February and back to 28 January, but nothing reads the day.
                    if (tappedEventArgs.Parameter.ToString().ToLower() == "next")
                    {
                        changemonthcounter = -1;
                    }
                    else if (tappedEventArgs.Parameter.ToString().ToLower() == "previous")
                    {
                        changemonthcounter = 1;
                    }

                    caltoday = caltoday.AddMonths(changemonthcounter);
                    DisplayAlert("Information", "Out of school calendar year", "Ok");
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Sets grid with days from selected month as calendar template
        private async void SetCalendarTemplate(DateTime today)
        {
            try
            {
                // A fresh list lets SetEmptyDay and SetMonthlyDay append to an empty one, and the
                // loop below draws one cell per element.
                calendar = new List<string>();
                ClearCalendarGrid();
                DateTime firstDay = new DateTime(today.Year, today.Month, 1);
                // Last day of the month: in a leap-year February, the first of March minus one day
                // is the 29th, so 29 day cells follow the blanks.
                DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);
                DayOfWeek currentDay = firstDay.DayOfWeek;
                // The weekday of day 1 sets the number of leading blanks. A month starting on a
                // Thursday gets four, so with 29 days the list holds 33 cells.
                SetEmptyDay(currentDay.ToString());
                SetMonthlyDay(lastDay);
                int columnindex = 0, rowindex = 0;

                //ONLY FOR CALENDAR
                SelectedChildData.SessionDetails.AttendanceYear = today.Year;
                // The drawn month, not the current one, goes into the session before the
                // attendance request is serialized.
                SelectedChildData.SessionDetails.AttendanceMonth = today.Month;
                attendancelist = await httpFactory.GetDataAsync<List<AttendanceModel>>("PortalAttendanceList", "LoginSessionDetails", "fetch", JsonConvert.SerializeObject(SelectedChildData.SessionDetails));
                // A later month change has already cleared the grid and refilled calendar; only
                // the redraw for the month now shown adds cells.
                if (today.Year != caltoday.Year || today.Month != caltoday.Month) return;

                // When both the month's attendance and the full entry list are empty, no cells are
                // added and the grid stays cleared.
                if (attendancelist.Count != 0 || holidayList.Count != 0)
                {
                    // Both lists are narrowed to the displayed month and sorted by date, so
                    // holidayIndex can walk the holiday list in step with the days.
                    List<CalendarListModel> orderedholidaylist = holidayList.OfType<CalendarListModel>().Where(s => ((s.Date?.Month == today.Month) && (s.Date?.Year == today.Year))).OrderBy(o => o.Date).ToList();
                    List<AttendanceModel> orderedAttendancelist = attendancelist.OfType<AttendanceModel>().Where(s => ((s.Date?.Month == today.Month) && (s.Date?.Year == today.Year))).OrderBy(o => o.Date).ToList();

                    int holidayIndex = -1;
                    // model holds the attendance record for the day being drawn, or null when Find
                    // matches none. Blank cells keep the previous value but are never coloured.
                    AttendanceModel model = new AttendanceModel();
                    for (int i = 0; i < calendar.Count; i++)
                    {
                        TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                        // Every cell gets its own recognizer. The handler reads the
                        // CommandParameter set below, so taps on unmarked cells, whose parameter
                        // stays null, match neither branch and show nothing.
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {
                            try
                            {
                                if (((TappedEventArgs)e).Parameter is CalendarListModel)
                                {
                                    CalendarListModel holiday = ((TappedEventArgs)e).Parameter as CalendarListModel;
                                    // The alert title is the day, month and year joined by hyphens
                                    // without zero padding, and the body is the entry's comments.
                                    DisplayAlert(Convert.ToDateTime(holiday.Date).Day
                                         + "-" + Convert.ToDateTime(holiday.Date).Month
                                         + "-" + Convert.ToDateTime(holiday.Date).Year, holiday.Comments, "Ok");
                                }
                                else if (((TappedEventArgs)e).Parameter is AttendanceModel)
                                {
                                    AttendanceModel attendance = ((TappedEventArgs)e).Parameter as AttendanceModel;

                                    // Only absent codes, "absent" or "a" in any case, show an
                                    // alert, and present days show nothing. A null Code throws,
                                    // and the empty catch hides it.
                                    if ((attendance.Code.ToLowerInvariant().Equals("absent") || attendance.Code.ToLowerInvariant().Equals("a")) && string.IsNullOrEmpty(attendance.Comments))
                                    {
                                        DisplayAlert(Convert.ToDateTime(attendance.Date).Day
                                       + "-" + Convert.ToDateTime(attendance.Date).Month
                                       + "-" + Convert.ToDateTime(attendance.Date).Year, "No remarks", "Ok");
                                    }
                                    else if (attendance.Code.ToLowerInvariant().Equals("absent") || attendance.Code.ToLowerInvariant().Equals("a"))
                                    {
                                        DisplayAlert(Convert.ToDateTime(attendance.Date).Day
                                      + "-" + Convert.ToDateTime(attendance.Date).Month
                                      + "-" + Convert.ToDateTime(attendance.Date).Year, attendance.Comments, "Ok");
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        };

                        // Each cell is a fixed-size Frame holding the day label. Its colour and
                        // rounding change below when the day is marked.
                        Frame frame = new Frame()
                        {
                            Padding = new Thickness(0, 0, 0, 2),
                            HasShadow = false,
                            BackgroundColor = Color.White,
                            CornerRadius = 0,
                            HeightRequest = 40,
                            WidthRequest = 40,
                        };

                        // The recognizer goes on the frame for every cell, and marked cells also
                        // add it to the label.
                        frame.GestureRecognizers.Add(tapGestureRecognizer);

                        Label dateLabel = new Label
                        {
                            Text = calendar[i],
                            TextColor = Color.Black,
                            FontAttributes = FontAttributes.None,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Center,
                        };

                        // Blank leading cells have no calendar entry.
                        if (calendar[i] == "")
                        {
                            holidayIndex = -1;
                        }
                        else
                        {
                            // A day string such as "05" parses to 5 for matching. If several
                            // records share a day, Find returns the earliest in date order.
                            model = orderedAttendancelist.Find(attendance => (Convert.ToInt16(attendance.Date?.Day) == Convert.ToInt16(calendar[i])));
                            // holidayIndex is the index of this day's calendar entry, or -1
                            // when the calendar has no entry for the day.
                            holidayIndex = orderedholidaylist.FindIndex(holiday => holiday.Date?.Day == Convert.ToInt16(calendar[i]));
                            // firstDay moves one day per numbered cell, so while cell "03" is
                            // handled it already holds the 4th. The past-day test below therefore
                            // passes only for days before today.
                            firstDay = firstDay.AddDays(1);
                        }

                        // Cells are coloured only when the calendar has an entry for this day. A
                        // day with only an attendance record is not coloured.
                        if (holidayIndex != -1 && holidayIndex < orderedholidaylist.Count)
                        {
                            if ((orderedholidaylist[holidayIndex].Date?.Day == Convert.ToInt16(calendar[i])))
                            {
                                // Indexes 0, 7, 14, 21, 28 and 35 are the Sunday column, since the
                                // list starts on Sunday and holds at most 37 cells (6 blanks and
                                // 31 days). Sunday cells only get a grey label, even when an entry
                                // or record exists.
                                if (i == 0 || i == 7 || i == 14 || i == 21 || i == 28 || i == 35)
                                {
                                    dateLabel.BackgroundColor = Color.LightGray;
                                }
                                else
                                {
                                    // Marks are chosen in priority order: a holiday entry, then an
                                    // absent record, then a present record, then a plain past day.
                                    // Holiday and attendance marks also set the tap parameter so
                                    // the handler can show details.
                                    if (holidayIndex != -1 && holidayIndex < orderedholidaylist.Count && orderedholidaylist[holidayIndex].IsHoliday)
                                    {
                                        frame.BackgroundColor = Color.FromHex("#f95887");
                                        frame.CornerRadius = 20;
                                        dateLabel.FontAttributes = FontAttributes.Bold;
                                        tapGestureRecognizer.CommandParameter = orderedholidaylist[holidayIndex];
                                        dateLabel.GestureRecognizers.Add(tapGestureRecognizer);
                                    }
                                    else if (model != null && model.Code != null && (model.Code.ToLowerInvariant().Equals("absent") || model.Code.ToLowerInvariant().Equals("a")))
                                    {
                                        frame.BackgroundColor = Color.FromHex("#f3540a");
                                        frame.CornerRadius = 20;
                                        dateLabel.FontAttributes = FontAttributes.Bold;
                                        dateLabel.TextColor = Color.White;
                                        tapGestureRecognizer.CommandParameter = model;
                                        dateLabel.GestureRecognizers.Add(tapGestureRecognizer);
                                    }
                                    else if (model != null && model.Code != null && (model.Code.ToLowerInvariant().Equals("present") || model.Code.ToLowerInvariant().Equals("p")))
                                    {
                                        frame.BackgroundColor = Color.FromHex("#219457");
                                        frame.CornerRadius = 20;
                                        dateLabel.FontAttributes = FontAttributes.Bold;
                                        dateLabel.TextColor = Color.White;
                                        tapGestureRecognizer.CommandParameter = model;
                                        dateLabel.GestureRecognizers.Add(tapGestureRecognizer);
                                    }
                                    else if (calendar[i] != "" && firstDay.Date <= DateTime.Today.Date)
                                    {
                                        frame.BackgroundColor = Color.Transparent;
                                        frame.CornerRadius = 20;
                                    }
                                }
                            }
                            else
                            {
                                holidayIndex = -1;
                            }
                        }
                        else
                        {
                            holidayIndex = -1;
                        }

                        // Sunday labels are grey whether or not the day has an entry.
                        if (i == 0 || i == 7 || i == 14 || i == 21 || i == 28 || i == 35)
                        {
                            dateLabel.BackgroundColor = Color.LightGray;
                        }

                        // At i = 0 the column becomes 1, then the Sunday test resets it to 0 and
                        // moves to row 1, so cells start at row 1, column 0. Cells 1 to 6 go to
                        // columns 1 to 6, and i = 7 starts row 2 at column 0.
                        columnindex++;
                        if (i == 0 || i == 7 || i == 14 || i == 21 || i == 28 || i == 35)
                        {
                            rowindex++;
                            columnindex = 0;
                        }

                        frame.Content = dateLabel;
                        Calendar.Children.Add(frame, columnindex, rowindex);
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure ends the redraw with an alert, and cells added before it stay on the
                // grid.
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        //Clears previously generated calendar grid
        private void ClearCalendarGrid()
        {
            try
            {
                // A snapshot of the children is taken so that removing from the live collection
                // does not shift the loop's indexes.
                List<View> views = Calendar.Children.ToList();

                // The first seven children are kept, and everything after them is removed before
                // new cells are added.
                for (int i = 7; i < views.Count; i++)
                {
                    Calendar.Children.Remove(views[i]);
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Sets empty gaps as per the first day of month in list
        private void SetEmptyDay(string dayName)
        {
            try
            {
                // dayName is a DayOfWeek name, compared in lower case. Sunday adds no blanks because
                // the grid starts on Sunday.
                switch (dayName.ToLower())
                {
                    // Monday gets one blank so day 1 falls in column 1. Each later weekday adds
                    // one more, up to six for Saturday, and a name matching no case adds nothing.
                    case "monday":
                        calendar.Add("");
                        break;
                    case "tuesday":
                        calendar.Add("");
                        calendar.Add("");
                        break;
                    case "wednesday":
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        break;
                    case "thursday":
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        break;
                    case "friday":
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        break;
                    case "saturday":
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        calendar.Add("");
                        break;
                    case "sunday":
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Sets numbers in selected month as per the month in list
        private void SetMonthlyDay(DateTime lastDay)
        {
            try
            {
                // Appends one entry per day of the month, from 1 to lastDay.Day, after the blanks.
                for (int i = 1; i <= lastDay.Day; i++)
                {
                    // Days below 10 get a leading zero so every day string has two digits.
                    // Convert.ToInt16 parses them back when records are matched.
                    if (i > 0 && i < 10)
                    {
                        calendar.Add("0" + i.ToString());
                    }
                    else
                    {
                        calendar.Add(i.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        //Infinite toolbar
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The toolbar item's CommandParameter string chooses a new page to push. A sender
                // that is not a ToolbarItem throws, and the empty catch hides it.
                switch ((sender as ToolbarItem).CommandParameter as string)
                {
                    case "Profile":
                        Navigation.PushAsync(new ProfilePage());
                        break;
                    case "Calendar":
                        Navigation.PushAsync(new Calendar());
                        break;
                    case "Attendance":
                        // Pushes a fresh instance of this page, which fetches its data again.
                        Navigation.PushAsync(new Attendance());
                        break;
                    case "Achievement":
                        Navigation.PushAsync(new Achievements());
                        break;
                    case "Address":
                        Navigation.PushAsync(new Address());
                        break;
                    case "Fee":
                        Navigation.PushAsync(new Fee());
                        break;
                    case "Exam":
                        Navigation.PushAsync(new Exam());
                        break;
                    case "Diary":
                        Navigation.PushAsync(new Diary());
                        break;
                    case "Report Card":
                        Navigation.PushAsync(new Grades());
                        break;
                    case "Grade":
                        Navigation.PushAsync(new Grade());
                        break;
                    case "Health":
                        Navigation.PushAsync(new Health());
                        break;
                    case "Homework":
                        Navigation.PushAsync(new Homework());
                        break;
                    case "Pocket Money":
                        Navigation.PushAsync(new PocketMoney());
                        break;
                    // Any other parameter shows an error alert instead of navigating.
                    default:
                        DisplayAlert("Error", "Invalid Operation", "Ok");
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
