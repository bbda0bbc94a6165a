/*
 * Drives OtO's main form end to end through the OtOApp harness. Each test builds a fresh app,
 * taps, drags and types at screen coordinates, and then checks one of three things: private fields
 * of the form, the Pocket Outlook XML store, or the log of started programs. The small helpers
 * below turn dates and private labels into values that can be compared. The harness writes one
 * OtO.config beside OtO.exe and sets process-wide environment variables, so the assembly attribute
 * turns off parallel runs to keep two apps from sharing that state.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.WindowsMobile.PocketOutlook;
using OtO.Classes.Composite;
using OtO.LightControls;
using OtO.LightControls.Calendar.Month;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OtO.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Formats with the invariant culture as the full month name and four-digit year, so the
        /// expected header text does not depend on the machine's locale.
        /// </summary>
        private static string Title(DateTime d)
        {
            return d.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the header label by reflection, first the form's MonthView field and then that
        /// view's lblMonth field.
        /// </summary>
        private static string MonthTitle(OtOApp app)
        {
            return ((Label)OtOApp.Get(app.Get("MonthView"), "lblMonth")).Text;
        }

        /// <summary>
        /// Unspecified mode parses the stored time as written, with no shift to or from local time,
        /// so it compares directly with ThisMonth values.
        /// </summary>
        private static DateTime Date(XElement e, string name)
        {
            return XmlConvert.ToDateTime((string)e.Attribute(name), XmlDateTimeSerializationMode.Unspecified);
        }

        /// <summary>
        /// Returns a day of the current month at midnight. It throws ArgumentOutOfRangeException
        /// for a day past the month's end; the tests use only days 13 to 16, which every month has.
        /// </summary>
        private static DateTime ThisMonth(int day)
        {
            return new DateTime(DateTime.Today.Year, DateTime.Today.Month, day);
        }

        [Fact]
        public void Month_SwipeInHeaderFlipsMonth_TodayAndWeekendMarked()
        {
            using (OtOApp app = new OtOApp())
            {
                Assert.Equal(Title(DateTime.Today), MonthTitle(app));
                // A day cell's Name holds its day number as text; blank cells have a null Name.
                MonthViewDay today = (MonthViewDay)app.DayCells().First(c => c.Name == DateTime.Today.Day.ToString());
                // Same, not Equal: today's cell must use the shared image instance.
                Assert.Same(MainForm.imgToday, today.imgBtnBackground);
                // The config puts Monday first and Saturday as the first weekend day, so index 5
                // is Saturday, drawn blue, and index 6 is Sunday, drawn red.
                Label[] week = (Label[])OtOApp.Get(app.Get("MonthView"), "lblWeekDays");
                Assert.Equal(Color.Blue, week[5].FontColor);
                Assert.Equal(Color.Red, week[6].FontColor);

                // A swipe along the header row (y 15) from right to left matches the configured
                // FlipNextMonthGesture and moves one month forward. Two swipes back then land on
                // the month before today.
                app.Drag(200, 15, 60, 15);
                Assert.Equal(Title(DateTime.Today.AddMonths(1)), MonthTitle(app));
                app.Drag(60, 15, 200, 15);
                app.Drag(60, 15, 200, 15);
                Assert.Equal(Title(DateTime.Today.AddMonths(-1)), MonthTitle(app));
            }
        }

        [Fact]
        public void MonthGrid_StartsOnTheConfiguredWeekday()
        {
            using (OtOApp app = new OtOApp())
            {
                // February 2026 starts on a Sunday: with Monday first, six blank cells lead.
                LightControl[] cells = ((Array)OtOApp.Get(new MonthView(new DateTime(2026, 2, 10)), "MonthViewDays")).Cast<LightControl>().ToArray();
                // Six rows of seven columns, whatever the month's length.
                Assert.Equal(42, cells.Length);
                Assert.Equal("1", cells[6].Name);
                Assert.Equal("28", cells[33].Name);
                // Cell 6 is column 6 of the first row, just under the 40-pixel header. Cell 33 = 4
                // × 7 + 5 is column 5 of row 4.
                Assert.Equal(new Point(6 * cells[6].Width, 40), new Point(cells[6].X, cells[6].Y));
                Assert.Equal(new Point(5 * cells[33].Width, 40 + 4 * cells[33].Height), new Point(cells[33].X, cells[33].Y));
            }
        }

        [Fact]
        public void DayTap_OpensTheMenu_TapOutsideClosesIt_BlankCellIgnored()
        {
            using (OtOApp app = new OtOApp())
            {
                // Kept so the test can check later that tapping a day does not replace the month
                // container.
                LightControls.Container month = app.Containers[0];

                // Containers[1] is the day menu; a blank cell must leave it hidden.
                app.Tap(OtOApp.Centre(app.DayCells().First(c => c.Name == null)));
                Assert.False(app.Containers[1].Visible);

                // A cell of the second row lies under "View Tasks": the tap that opens the menu
                // must not also press it.
                LightControl cell = app.DayCells().First(c => c.Y == 76 && c.X == 3 * c.Width);
                app.Tap(OtOApp.Centre(cell));
                Assert.Same(month, app.Containers[0]);
                Assert.True(app.Containers[1].Visible && app.Containers[1].Focus);
                // The tapped day becomes the Start of the form's Event appointment, at midnight.
                Assert.Equal(ThisMonth(int.Parse(cell.Name)), ((Appointment)app.Get("Event")).Start);

                // A tap well away from the menu hides it and hands focus back to the month
                // container.
                app.Tap(230, 250);
                Assert.False(app.Containers[1].Visible);
                Assert.True(month.Focus);
                // Where the menu was, the month header is drawn again.
                Bitmap screen = (Bitmap)app.Get("imgBackBuffer");
                // Equal pixels at two points of the header row show that its background is painted
                // there again.
                Assert.Equal(screen.GetPixel(5, 5), screen.GetPixel(25, 5));
            }
        }

        [Fact]
        public void AddTask_SaveStoresSubjectAndDueDate_CancelStoresNothing()
        {
            using (OtOApp app = new OtOApp())
            {
                // Opens the day menu on the 15th, picks the item at y 45, taps the subject field
                // and fills the shared text box. The due date field is then opened, and one upward
                // step of the date column moves the due date to the 16th before the tap at
                // (208,15) saves.
                app.Tap(app.Day(15));
                app.Tap(119, 45);
                app.Tap(60, 45);
                app.Type("Call the plumber");
                app.Tap(119, 103);
                app.Tap(60, 75);
                app.Wheel(0, -50);
                app.Tap(208, 15);

                XElement task = app.Stored("Task").Single();
                Assert.Equal("Call the plumber", (string)task.Attribute("subject"));
                Assert.Equal(ThisMonth(16), Date(task, "dueDate"));
                // After saving, the screen's top container is the one held in the form's cont
                // field.
                Assert.Same(app.Get("cont"), app.Containers[0]);

                app.Tap(app.Day(15));
                app.Tap(119, 45);
                app.Tap(60, 45);
                app.Type("Never mind");
                app.Tap(119, 103);
                // (30,15) cancels: the store still holds only the first task.
                app.Tap(30, 15);
                Assert.Single(app.Stored("Task"));
            }
        }

        [Fact]
        public void AddEvent_SaveStoresEveryField_CancelStoresNothing()
        {
            using (OtOApp app = new OtOApp())
            {
                app.Tap(app.Day(15));
                // The menu item at y 15 opens the event editor; subject and location are filled
                // like the task subject.
                app.Tap(119, 15);
                app.Tap(60, 45);
                app.Type("Dentist");
                app.Tap(119, 103);
                app.Tap(60, 75);
                app.Type("Main Street 4");
                app.Tap(119, 103);
                app.Tap(60, 105);
                // Two upward steps of the hour column move the start from midnight to 02:00, as
                // the stored start shows.
                app.Tap(60, 45);
                app.Wheel(1, -50);
                app.Wheel(1, -50);
                // End is read before it is changed, so the stored end can be checked as exactly
                // one hour later.
                DateTime end = ((Appointment)app.Get("Event")).End;
                app.Tap(60, 75);
                app.Wheel(1, -50);
                app.Tap(60, 105);
                // One downward step of the third column sets the reminder, stored as 20 minutes.
                app.Wheel(2, 50);
                // Save is tapped twice here, since the tap at (60,105) opened a further page; the
                // event is stored only after both taps.
                app.Tap(208, 15);
                app.Tap(208, 15);

                XElement ev = app.Stored("Appointment").Single();
                Assert.Equal("Dentist", (string)ev.Attribute("subject"));
                Assert.Equal("Main Street 4", (string)ev.Attribute("location"));
                Assert.Equal(ThisMonth(15).AddHours(2), Date(ev, "start"));
                Assert.Equal(end.AddHours(1), Date(ev, "end"));
                Assert.Equal(20, (int)ev.Attribute("reminderMinutesBeforeStart"));

                app.Tap(app.Day(15));
                app.Tap(119, 15);
                app.Tap(60, 45);
                app.Type("Never mind");
                app.Tap(119, 103);
                app.Tap(30, 15);
                Assert.Single(app.Stored("Appointment"));
            }
        }

        [Fact]
        public void TaskLists_FilterSortScroll_TapTogglesOneTask()
        {
            using (OtOApp app = new OtOApp())
            {
                DateTime today = DateTime.Today;
                // The session writes to the same store file the app reads, through the
                // WINCE_OUTLOOK variable the harness sets. A and B are due at 09:00 today, C
                // tomorrow, the rest have no due date, and only B is complete.
                OutlookSession s = new OutlookSession();
                foreach (string name in new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L" })
                {
                    Task t = new Task();
                    t.Subject = name;
                    if (name == "A" || name == "B")
                        t.DueDate = today.AddHours(9);
                    if (name == "C")
                        t.DueDate = today.AddDays(1);
                    t.Complete = name == "B";
                    s.Tasks.Items.Add(t);
                }

                app.Tap(app.Day(today.Day));
                // TasksApp is "OtO", so the menu item at y 105 opens the internal DynList; it
                // starts with only today's tasks.
                app.Tap(119, 105);
                Assert.IsType<DynList>(app.Containers[0]);
                Assert.Equal(new[] { "A", "B" }, app.Rows());

                // Opening the list menu and taking its first entry shows all twelve tasks, with
                // open ones in name order and the complete B last.
                app.Tap(119, 15);
                app.Tap(119, 15);
                Assert.Equal(new[] { "A", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "B" }, app.Rows());

                // The tap lands on the line between the first and second rows: only the second
                // task changes.
                app.Tap(120, 60);
                // The second row was C, so the complete tasks are now B and C.
                Assert.Equal(new[] { "B", "C" }, app.Stored("Task").Where(e => (bool)e.Attribute("complete")).Select(e => (string)e.Attribute("subject")).ToArray());

                // A 190-pixel upward drag over twelve rows; the check bounds how far the list's
                // indexY moved.
                app.Drag(120, 250, 120, 60);
                Assert.True((int)OtOApp.Get(app.Containers[0], "indexY") < 30);

                app.Tap(119, 15);
                app.Tap(119, 75);
                // Each filter is chosen by opening the list menu at (119,15) and then tapping an
                // entry.
                Assert.Equal(new[] { "A", "B" }, app.Rows());
                app.Tap(119, 15);
                app.Tap(119, 105);
                // Ten of the twelve tasks, and C, just marked complete, is not among them.
                Assert.Equal(10, app.Rows().Length);
                Assert.DoesNotContain("C", app.Rows());
                app.Tap(119, 15);
                app.Tap(119, 135);
                // This filter shows exactly the two complete tasks.
                Assert.Equal(new[] { "B", "C" }, app.Rows());

                app.Tap(119, 15);
                // The menu entry at y 165 leaves the list, so the top container is no longer a
                // DynList.
                app.Tap(119, 165);
                Assert.IsNotType<DynList>(app.Containers[0]);
            }
        }

        [Fact]
        public void ViewCalendarAndExternalTasksApp_StartTheConfiguredPrograms()
        {
            // With externalTasksApp the TasksApp setting names a script, so the tasks item starts
            // that program instead of the internal list.
            using (OtOApp app = new OtOApp(externalTasksApp: true))
            {
                app.Tap(app.Day(15));
                app.Tap(119, 75);
                // Started polls the log each script appends its name to, because the programs run
                // in their own processes.
                Assert.True(app.Started("calendar"));
                app.Tap(119, 105);
                Assert.True(app.Started("tasks"));
                Assert.IsNotType<DynList>(app.Containers[0]);
            }
        }

        [Fact]
        public void Exit_ClosesTheForm()
        {
            using (OtOApp app = new OtOApp())
            {
                app.Form.Menu.MenuItems[0].PerformClick();
                // Pump lets the queued close run before IsDisposed is checked.
                app.Pump();
                Assert.True(app.Form.IsDisposed);
            }
        }

        [Fact]
        public void DateWheel_StepsEachColumn_AmPmOnlyWithinTheDay_ShortDragKeepsTheValue()
        {
            using (OtOApp app = new OtOApp())
            {
                app.Tap(app.Day(15));
                app.Tap(119, 45);
                app.Tap(60, 75);
                // The date wheel of the task's due date, at midnight on the 15th.
                DateWheel wheel = (DateWheel)app.Get("DateWheel");

                // The AM/PM column adds 12 hours. A second step up changes nothing, because AM/PM
                // only moves within the same day; a step down returns to midnight.
                app.Wheel(3, -50);
                Assert.Equal(ThisMonth(15).AddHours(12), wheel.DateTime);
                app.Wheel(3, -50);
                Assert.Equal(ThisMonth(15).AddHours(12), wheel.DateTime);
                app.Wheel(3, 50);
                Assert.Equal(ThisMonth(15), wheel.DateTime);
                // One hour back from midnight wraps to 23:00 of the day before.
                app.Wheel(1, 50);
                Assert.Equal(ThisMonth(14).AddHours(23), wheel.DateTime);
                // A minute step is 5 minutes, and a downward date step goes back one day: 14th
                // 23:00 becomes 13th 23:05.
                app.Wheel(2, -50);
                app.Wheel(0, 50);
                Assert.Equal(ThisMonth(13).AddHours(23).AddMinutes(5), wheel.DateTime);
                // A 20-pixel drag is too short to step the wheel, so the value stays.
                app.Wheel(0, -20);
                Assert.Equal(ThisMonth(13).AddHours(23).AddMinutes(5), wheel.DateTime);
            }
        }
    }
}
