/*
 * Runs a calendar and task front end for Pocket Outlook as a single form whose visible content is
 * one Screen object. That Screen is rebuilt by each screen builder: the month view at start, task
 * lists, an add-task form and two add-event forms. Each builder reassigns shared fields such as
 * Screen, cont, ListFullScreenFrame, ListFloatingFrame or DateWheel, so handlers that read these
 * fields act on whatever screen was built last. The new appointment and task are held as drafts in
 * Event and Task until a save handler adds them through an OutlookSession or a cancel handler
 * replaces them. Painting goes through an off-screen bitmap, and moves between screens call
 * TransitionAnim, which reveals the new screen's snapshot over the old back buffer.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.WindowsMobile.PocketOutlook;
using OtO.Classes.Base;
using OtO.Classes.Composite;
using OtO.Events;
using OtO.LightControls;
using OtO.LightControls.Calendar.Month;

namespace OtO
{
	/// <summary>
	/// Main application class
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Set by EventSbjLocation to the Name of the tapped row and read by EventOKSbjLocation.
		/// </summary>
		private string EditedEventField;
		/// <summary>
		/// Looks up the localized display strings; it must exist before InitializeSoftKeys and
		/// every screen builder, since they call GetString.
		/// </summary>
		private ResourceManager MainRM;
		/// <summary>
		/// Draft appointment built on the add-event screens; DayClick sets its Start, and it is
		/// replaced by a new Appointment after a save or cancel.
		/// </summary>
		private Appointment Event;
		private OtO.Classes.Composite.DynList DynList;
		/// <summary>
		/// Draft task built on the add-task screen, replaced by a new Task after a save or cancel.
		/// </summary>
		private Task Task;
		/// <summary>
		/// Single text box shared by the task and event popups; it stays hidden except while a
		/// subject or location is being typed.
		/// </summary>
		private TextBox txtbox;

		/// <summary>
		/// The CodeBase URI is turned into a local path and its folder is taken, so OtO.config and
		/// the images folder are looked up beside the executable.
		/// </summary>
		static private string AppPath { get { return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath); } }

		/// <summary>
		/// These statics are loaded once by InitializeGDIComponents and LoadOtOConfig and are
		/// shared with other controls through the public getters below.
		/// </summary>
		static Font fontRegular;
		static Font fontBold;
		static NameValueCollection OtOSettings;
		static Image imgBackground;
		static Image imgSmallBackground;
		static Image imgday;
		static Image imgdaySelected;
		static Image imgtoday;
		static Image imgbutton;
		static Image imgbuttonP;
		static Image imgbtnCancel;
		static Image imgbtnSave;
		static Image imgDateWheel;

		/// <summary>
		/// Off-screen frame the size of the client area; OnPaint draws the current Screen into it,
		/// and TransitionAnim uses it as the outgoing picture.
		/// </summary>
		Image imgBackBuffer;
		Graphics grBackBuffer;

		/// <summary>
		/// Day last tapped in the month view; it feeds the DayTasks list and the start value of the
		/// date wheel on the add-task screen.
		/// </summary>
		DateTime DT;
		/// <summary>
		/// Reassigned by each screen builder: on the month view it is the month container, and on
		/// the add screens it is the text-entry popup.
		/// </summary>
		OtO.LightControls.Container cont;
		/// <summary>
		/// Screen currently shown; the paint and mouse overrides forward to it, so it must be set
		/// before the form is first painted.
		/// </summary>
		Screen Screen;
		MonthView MonthView;
		ListFullScreenFrame ListFullScreenFrame;
		ListFloatingFrame ListFloatingFrame;
		DateWheel DateWheel;

		/// <summary>
		/// Values come from OtO.config keys; the indexer returns null for an absent key, and a key
		/// listed twice yields its values joined with commas.
		/// </summary>
		static public string FirstDayOfWeek { get { return OtOSettings["FirstDayOfWeek"]; } }
		static public string FirstWeekEndDay { get { return OtOSettings["FirstWeekEndDay"]; } }
		static public Image imgDay { get { return imgday; } }
		static public Image imgDaySelected { get { return imgdaySelected; } }
		static public Image imgToday { get { return imgtoday; } }
		static public Image imgButton { get { return imgbutton; } }
		static public Image imgButtonP { get { return imgbuttonP; } }
		static public Image imgBtnCancel { get { return imgbtnCancel; } }
		static public Image imgBtnSave { get { return imgbtnSave; } }
		static public string FlipNextMonthGesture { get { return OtOSettings["FlipNextMonthGesture"]; } }
		/// <summary>
		/// Parsed on every read, so a non-integer value makes Int32.Parse throw; TransitionAnim
		/// uses it as a duration in milliseconds.
		/// </summary>
		static public int AnimationSpeed { get { return Int32.Parse(OtOSettings["AnimationSpeed"]); } }
		static public Font FontRegular { get { return fontRegular; } }
		static public Font FontBold { get { return fontBold; } }

		private void Initializer()
		{
			// The base name must match the embedded resource; GetString returns null for a key the
			// resource lacks.
			MainRM = new ResourceManager("OtO.Main.Resource", Assembly.GetExecutingAssembly());

			Event = new Appointment();
			Task = new Task();

			//TextBox for input
			txtbox = new TextBox();
			// Created hidden and parented to the form, so each popup only has to move it and
			// toggle Visible.
			txtbox.Visible = false;
			txtbox.BackColor = Color.Black;
			txtbox.ForeColor = Color.White;
			txtbox.Parent = this;


			// Order matters: InitializeComponent sets ClientSize before InitializeGDIComponents
			// sizes the back buffer from it, and MainRM is already set for InitializeSoftKeys.
			InitializeComponent();
			InitializeGDIComponents();
			InitializeSoftKeys();
			LoadOtOConfig();
		}

		private void InitializeSoftKeys()
		{
			// The soft-key bar holds a single Exit item, which closes the form.
			MainMenu mMain = new MainMenu();

			this.Menu = mMain;

			MenuItem mgmtExit = new MenuItem();

			mgmtExit.Text = MainRM.GetString("Exit");
			mMain.MenuItems.Add(mgmtExit);

			mgmtExit.Click += new EventHandler(this.ExitClick);
		}

		private void LoadOtOConfig()
		{
			string PathToOtOConfig = Path.Combine(AppPath, "OtO.config");

			// If OtO.config is missing, only a message is shown and OtOSettings is never created,
			// so every settings getter relies on this file being present.
			if (File.Exists(PathToOtOConfig) == false)
			{
				MessageBox.Show("Config file does not exist");
			}

			else
			{
				//XML
				XmlDocument XmlDoc = new XmlDocument();
				// With no resolver, external DTDs or entities referenced by the file are not
				// fetched.
				XmlDoc.XmlResolver = null;

				XmlDoc.Load(PathToOtOConfig);

				//CalendarSettings

				XmlNodeList CalendarSettings = XmlDoc.GetElementsByTagName("CalendarSettings");

				// Both sections are merged into this one collection; each child node is expected
				// to carry key and value attributes.
				OtOSettings = new NameValueCollection();

				foreach (XmlNode nCalendarSettings in CalendarSettings)
				{
					foreach (XmlNode nAdd in nCalendarSettings.ChildNodes)
					{
						// Add keeps earlier values for a repeated key instead of replacing them.
						OtOSettings.Add(nAdd.Attributes["key"].Value, nAdd.Attributes["value"].Value);
					}
				}

				//GeneralSettings

				XmlNodeList GeneralSettings = XmlDoc.GetElementsByTagName("GeneralSettings");

				foreach (XmlNode nGeneralSettings in GeneralSettings)
				{
					foreach (XmlNode nAdd in nGeneralSettings.ChildNodes)
					{
						// GeneralSettings keys go into the same collection, so a key that also
						// appears under CalendarSettings ends up with both values.
						OtOSettings.Add(nAdd.Attributes["key"].Value, nAdd.Attributes["value"].Value);
					}
				}
			}
		}

		private void InitializeGDIComponents()
		{
			// Paths are relative to AppPath; a missing image makes the Bitmap constructor throw
			// and stops start-up.
			imgBackground = new Bitmap(Path.Combine(AppPath, "images//bg.jpg"));
			imgday = new Bitmap(Path.Combine(AppPath, "images//tile.png"));
			imgdaySelected = new Bitmap(Path.Combine(AppPath, "images//tile-selected.jpg"));
			imgtoday = new Bitmap(Path.Combine(AppPath, "images//tile-yellow.jpg"));
			imgSmallBackground = new Bitmap(Path.Combine(AppPath, "images//smallbg.bmp"));
			imgbutton = new Bitmap(Path.Combine(AppPath, "images//button.png"));
			imgbuttonP = new Bitmap(Path.Combine(AppPath, "images//button_p.png"));
			imgbtnCancel = new Bitmap(Path.Combine(AppPath, "images//cancel.png"));
			imgbtnSave = new Bitmap(Path.Combine(AppPath, "images//save.png"));
			imgDateWheel = new Bitmap(Path.Combine(AppPath, "images//datewheel_r.bmp"));

			// Sized from the client area at this point, which InitializeComponent has already set.
			imgBackBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			grBackBuffer = Graphics.FromImage(imgBackBuffer);

			// Both fonts are 10-point generic sans serif and differ only in weight.
			fontRegular = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
			fontBold = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
		}

		public static void Main(string[] args)
		{
			// Runs the message loop until the form closes.
			Application.Run(new MainForm());
		}

		private System.ComponentModel.IContainer components = null;

		public MainForm()
		{
			// Loads resources, menu and settings, then shows the month view as the first screen.
			Initializer();
			ScreenMonthView();
		}

		//TasksScreens methods

		private void ScreenTasks(String TaskView)
		{
			//Initialize Screen
			Screen = new Screen();
			// TaskView picks the list: AllTasks, DayTasks (due on DT), TodayTasks, ActiveTasks or
			// CompletedTasks; any other value gives an empty list with an empty title.
			Screen.Parent = this;

			//Create DynListItem Array
			DynListItem itS;	//single item

			// Task fields are copied into list items, so the session can be disposed before the
			// list is built.
			OutlookSession sess = new OutlookSession();
			TaskCollection tasks = sess.Tasks.Items;
			// Sized for the case where every task matches; spot counts the items actually stored.
			DynListItem[] ArrayDynListItem = new DynListItem[tasks.Count];

			int spot = 0;

			// Sorting on Complete, not descending, puts incomplete tasks before completed ones,
			// and every view keeps that order.
			tasks.Sort("Complete", false);

			//Choose to be shown items

			string TStitle = "";

			switch (TaskView)
			{
				case "AllTasks":
					foreach (Task t in tasks)
					{
						itS = new DynListItem(imgButton, this);
						itS.name = t.Subject;
						itS.DueDate = t.DueDate;
						itS.ItemId = t.ItemId;
						itS.Complete = t.Complete;
						ArrayDynListItem[spot++] = itS;
					}
					TStitle = MainRM.GetString("All Tasks");

					break;

				case "DayTasks":
					foreach (Task t in tasks)
					{
						// Compares dates only, so a task due at any time on the tapped day
						// matches.
						if (t.DueDate.Date == DT.Date)
						{
							itS = new DynListItem(imgButton, this);
							itS.name = t.Subject;
							itS.DueDate = t.DueDate;
							itS.ItemId = t.ItemId;
							itS.Complete = t.Complete;
							ArrayDynListItem[spot++] = itS;
						}
					}
					TStitle = MainRM.GetString("Tasks of") + ": " + DT.Date.ToShortDateString();

					break;

				case "TodayTasks":
					foreach (Task t in tasks)
					{
						if (t.DueDate.Date == DateTime.Today.Date)
						{
							itS = new DynListItem(imgButton, this);
							itS.name = t.Subject;
							itS.DueDate = t.DueDate;
							itS.ItemId = t.ItemId;
							itS.Complete = t.Complete;
							ArrayDynListItem[spot++] = itS;
						}
					}
					TStitle = MainRM.GetString("Today's Tasks");

					break;

				case "ActiveTasks":
					foreach (Task t in tasks)
					{
						if (t.Complete == false)
						{
							itS = new DynListItem(imgButton, this);
							itS.name = t.Subject;
							itS.DueDate = t.DueDate;
							itS.ItemId = t.ItemId;
							itS.Complete = t.Complete;
							ArrayDynListItem[spot++] = itS;
						}
					}
					TStitle = MainRM.GetString("Active Tasks");

					break;

				case "CompletedTasks":
					foreach (Task t in tasks)
					{
						if (t.Complete == true)
						{
							itS = new DynListItem(imgButton, this);
							itS.name = t.Subject;
							itS.DueDate = t.DueDate;
							itS.ItemId = t.ItemId;
							itS.Complete = t.Complete;
							ArrayDynListItem[spot++] = itS;
						}
					}
					TStitle = MainRM.GetString("Completed Tasks");
					break;
			}

			//Proper size of ArrayDynListItem
			DynListItem[] FDynListItem = new DynListItem[spot];

			//Copy items in ArrayDynListItem in FDynListItem
			for (int i = 0; i < spot; i++)
			{
				// Copying into an exact-length array means DynList gets no null slots; with no
				// matches it receives an empty array.
				FDynListItem[i] = ArrayDynListItem[i];
			}

			//Dispose OutlookSession
			sess.Dispose();

			//Set the Task List
			DynList = new OtO.Classes.Composite.DynList(imgBackground, this, FDynListItem, TStitle);
			// ShowTasks reads DynList.imgScreenShot as soon as this method returns.
			DynList.Draw();
			DynList.Visible = true;
			DynList.Focus = true;

			// Menu gestures on the list run ShowTasksMenu.
			DynList.MenuClick += new MenuClickEventHandler(this.ShowTasksMenu);

			Screen.add(DynList);

			//Build TasksFloatingMenu

			BuildTasksFloatingMenu();

			// BuildTasksFloatingMenu has just replaced ListFloatingFrame, so the frame added here
			// is the task menu, not the month menu.
			Screen.add(ListFloatingFrame);
		}

		/// <summary>
		/// The array elements are filled in place right after allocation, which requires BtnEntry
		/// to be a value type. Each entry's Name is passed to ShowTasks as the view to build.
		/// </summary>
		private void BuildTasksFloatingMenu()
		{
			//Floating menu

			BtnEntry[] EntriesTasks = new BtnEntry[6];

			EntriesTasks[0].Text = MainRM.GetString("All Tasks");
			EntriesTasks[0].Name = "AllTasks";
			EntriesTasks[0].ShortClickEventHandler += new ShortClickEventHandler(ShowTasks);
			EntriesTasks[0].HStringAlignment = StringAlignment.Center;

			// This entry lists tasks due on the day last tapped in the month view, which is held
			// in DT.
			EntriesTasks[1].Text = MainRM.GetString("Tasks of") + " ...";
			EntriesTasks[1].Name = "DayTasks";
			EntriesTasks[1].ShortClickEventHandler += new ShortClickEventHandler(ShowTasks);
			EntriesTasks[1].HStringAlignment = StringAlignment.Center;

			EntriesTasks[2].Text = MainRM.GetString("Today's Tasks");
			EntriesTasks[2].Name = "TodayTasks";
			EntriesTasks[2].ShortClickEventHandler += new ShortClickEventHandler(ShowTasks);
			EntriesTasks[2].HStringAlignment = StringAlignment.Center;

			EntriesTasks[3].Text = MainRM.GetString("Active Tasks");
			EntriesTasks[3].Name = "ActiveTasks";
			EntriesTasks[3].ShortClickEventHandler += new ShortClickEventHandler(ShowTasks);
			EntriesTasks[3].HStringAlignment = StringAlignment.Center;

			EntriesTasks[4].Text = MainRM.GetString("Completed Tasks");
			EntriesTasks[4].Name = "CompletedTasks";
			EntriesTasks[4].ShortClickEventHandler += new ShortClickEventHandler(ShowTasks);
			EntriesTasks[4].HStringAlignment = StringAlignment.Center;

			EntriesTasks[5].Text = MainRM.GetString("Back");
			// The Back entry has no Name and returns to the month view.
			EntriesTasks[5].ShortClickEventHandler += new ShortClickEventHandler(this.BackFromTaskView);
			EntriesTasks[5].HStringAlignment = StringAlignment.Center;

			// Centred horizontally: with a 238-pixel client and a 200-pixel background image, x is
			// (238 - 200) / 2 = 19.
			ListFloatingFrame = new ListFloatingFrame(imgSmallBackground, this, EntriesTasks, (this.ClientSize.Width - imgSmallBackground.Width) / 2);
			ListFloatingFrame.Parent = this;
			ListFloatingFrame.Focus = false;
			ListFloatingFrame.Visible = false;
		}

		//MonthView methods

		private void ScreenMonthView()
		{
			//Initialize Screen
			Screen = new Screen();

			// The month view is rebuilt from scratch each time it is shown, which also reassigns
			// cont and ListFloatingFrame; the back and save handlers rely on this when they read
			// cont.imgScreenShot.
			Screen.Parent = this;

			//Initialize MonthView
			cont = new OtO.LightControls.Container(imgBackground);

			cont.Focus = true;
			cont.Visible = true;

			// Opens on the current month, not on DT, so returning from another screen always shows
			// today's month.
			MonthView = new MonthView(DateTime.Now);

			MonthView.Parent = this;
			// Tapping a day runs DayClick, which records the date.
			MonthView.DayShortClick += new DayShortClickEventHandler(this.DayClick);

			cont.add(MonthView);

			cont.Parent = this;

			Screen.add(cont);

			BtnEntry[] EntriesMonthView = new BtnEntry[4];

			EntriesMonthView[0].Text = MainRM.GetString("Add Event");
			EntriesMonthView[0].ShortClickEventHandler += new ShortClickEventHandler(this.CallAddEvent);
			EntriesMonthView[0].HStringAlignment = StringAlignment.Center;

			EntriesMonthView[1].Text = MainRM.GetString("Add Task");
			EntriesMonthView[1].ShortClickEventHandler += new ShortClickEventHandler(this.CallAddTask);
			EntriesMonthView[1].HStringAlignment = StringAlignment.Center;

			EntriesMonthView[2].Text = MainRM.GetString("View Calendar");
			EntriesMonthView[2].ShortClickEventHandler += new ShortClickEventHandler(this.ShowCalendar);
			EntriesMonthView[2].HStringAlignment = StringAlignment.Center;

			EntriesMonthView[3].Text = MainRM.GetString("View Tasks");
			// This entry sends DayTasks, so it shows the tapped day's tasks, or it starts the
			// external program named by TasksApp.
			EntriesMonthView[3].Name = "DayTasks";
			EntriesMonthView[3].ShortClickEventHandler += new ShortClickEventHandler(this.ShowTasks);
			EntriesMonthView[3].HStringAlignment = StringAlignment.Center;

			ListFloatingFrame = new ListFloatingFrame(imgSmallBackground, this, EntriesMonthView, (this.ClientSize.Width - imgSmallBackground.Width) / 2);
			ListFloatingFrame.Parent = this;
			ListFloatingFrame.Focus = false;
			ListFloatingFrame.Visible = false;

			Screen.add(ListFloatingFrame);
		}

		private void DayClick(object sender, DayShortClickEventArgs e)
		{
			// Taps carrying 4501-01-01 are ignored; this file also treats that date as an unset
			// task due date.
			if (e.Date.Year == 4501 && e.Date.Month == 1 && e.Date.Day == 1)
			{ }
			else
			{
				// Redraws the month container, then runs Screen's "dwn" animation on a new
				// Graphics object for the form.
				cont.Draw();

				this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "dwn");

				// Stored after the animation; DT feeds the DayTasks list and the task date wheel,
				// and the draft appointment starts on the tapped date.
				DT = e.Date;
				Event.Start = DT;
			}
		}

		//Task methods

		protected void CallAddTask(object sender, ShortClickEventArgs e)
		{
			//Set Task
			ScreenAddTask();
			// ScreenAddTask must run first, because it creates the ListFullScreenFrame whose
			// snapshot slides in.
			TransitionAnim(ListFullScreenFrame.imgScreenShot, AnimationSpeed, "fwd");
		}

		/// <summary>
		/// Builds the add-task form: subject and due-date rows, Save and Cancel, a hidden date
		/// wheel, and a hidden subject popup held in cont. The row texts show the current Task
		/// draft.
		/// </summary>
		private void ScreenAddTask()
		{
			//Initializa Screen
			Screen = new Screen();
			Screen.Parent = this;

			BtnEntry[] EntriesAddTask = new BtnEntry[4];

			EntriesAddTask[0].Text = MainRM.GetString("Subject") + ": " + Task.Subject;
			EntriesAddTask[0].ShortClickEventHandler += new ShortClickEventHandler(this.TaskSubject);

			// A due date of 4501-01-01 is displayed as no due date.
			if ((Task.DueDate.Year == 4501 && Task.DueDate.Month == 1 && Task.DueDate.Day == 1) == true)
				EntriesAddTask[1].Text = MainRM.GetString("Due Date") + ": " + MainRM.GetString("None");
			else
				EntriesAddTask[1].Text = MainRM.GetString("Due Date") + ": " + Task.DueDate.ToShortDateString() + " " + MainRM.GetString("at") + " " + Task.ReminderTime.ToShortTimeString();

			EntriesAddTask[1].ShortClickEventHandler += new ShortClickEventHandler(this.TaskDueDate);

			EntriesAddTask[2].Text = MainRM.GetString("Save");
			EntriesAddTask[2].Name = "TaskSave";
			EntriesAddTask[2].ShortClickEventHandler += new ShortClickEventHandler(this.SaveTask);
			EntriesAddTask[2].HStringAlignment = StringAlignment.Center;

			EntriesAddTask[3].Text = MainRM.GetString("Cancel");
			EntriesAddTask[3].Name = "TaskCancel";
			EntriesAddTask[3].ShortClickEventHandler += new ShortClickEventHandler(this.CancelTask);
			EntriesAddTask[3].HStringAlignment = StringAlignment.Center;

			ListFullScreenFrame = new ListFullScreenFrame(imgBackground, this, EntriesAddTask, MainRM.GetString("Add Task"));
			ListFullScreenFrame.Parent = this;
			ListFullScreenFrame.Focus = true;
			ListFullScreenFrame.Visible = true;

			// On a 238x295 client the wheel is placed at x = (238 - 228) / 2 = 5 and y = 295 - 112
			// = 183.
			DateWheel = new DateWheel(imgDateWheel, (this.ClientSize.Width - 228) / 2, this.ClientSize.Height - 112, this);
			DateWheel.ShortClick += new ShortClickEventHandler(this.UpdateTaskDueDate);
			DateWheel.Visible = false;
			// Starts on the last tapped day; if no day has been tapped yet, DT still holds
			// DateTime's default value.
			DateWheel.DateTime = DT;

			ListFullScreenFrame.add(DateWheel);

			Screen.add(ListFullScreenFrame);

			//TaskSubject
			cont = new OtO.LightControls.Container(imgSmallBackground);

			// The popup is centred and made square by setting its height to its width.
			cont.X = (this.ClientSize.Width - cont.Width) / 2;
			cont.Parent = this;
			cont.Height = cont.Width;
			cont.Focus = false;

			cont.Visible = false;

			OtO.LightControls.Label lblTaskComment = new OtO.LightControls.Label();
			lblTaskComment.Parent = this;
			lblTaskComment.Position = new Rectangle(cont.X, cont.Y, cont.Width, 30);
			lblTaskComment.Font = FontBold;
			lblTaskComment.FontColor = Color.FromArgb(198, 198, 198);

			lblTaskComment.Text = MainRM.GetString("Task Subject");
			lblTaskComment.HStringAlignment = StringAlignment.Center;
			cont.add(lblTaskComment);

			//TextEntry
			txtbox.Location = new Point(cont.X + ((cont.Width - txtbox.Width) / 2), 50);

			//Button
			TextButton btn_Subject = new TextButton();

			// A new bitmap is loaded from disk every time this screen is built.
			btn_Subject.imgBtnBackground = new Bitmap(Path.Combine(AppPath, "images//btnsmall.bmp"));
			btn_Subject.X = cont.X + ((cont.Width - btn_Subject.Width) / 2);
			btn_Subject.Y = 90;
			btn_Subject.Text = MainRM.GetString("OK");
			// OK runs TaskOKSubject, which copies the text box into Task.Subject.
			btn_Subject.ShortClick += new ShortClickEventHandler(this.TaskOKSubject);

			btn_Subject.Font = FontBold;

			btn_Subject.FontColor = Color.FromArgb(198, 198, 198);

			btn_Subject.HStringAlignment = StringAlignment.Center;

			cont.add(btn_Subject);

			Screen.add(cont);
		}

		private void ShowTasks(object sender, ShortClickEventArgs e)
		{
			// An exact match on "OtO" keeps the built-in list; any other value is treated as a
			// program path and started with no arguments, leaving the current screen in place.
			if (OtOSettings["TasksApp"] == "OtO")
			{
				ScreenTasks(e.Name);

				// Slides the new list in from the right over the previous frame.
				TransitionAnim(DynList.imgScreenShot, AnimationSpeed, "fwd");
			}
			else
			{
				System.Diagnostics.ProcessStartInfo oInfo = new System.Diagnostics.ProcessStartInfo();
				oInfo.FileName = OtOSettings["TasksApp"];
				oInfo.Arguments = "";
				System.Diagnostics.Process.Start(oInfo);
			}
		}
        
		private void CancelTask(object sender, ShortClickEventArgs e)
		{
			//Set MonthView
			ScreenMonthView();

			// cont now refers to the rebuilt month container, so its snapshot is what slides in
			// from the left.
			TransitionAnim(cont.imgScreenShot, AnimationSpeed, "bck");

			// The draft is discarded only after the transition, so the next Add Task starts empty.
			Task = new Task();
		}

		private void BackFromTaskView(object sender, ShortClickEventArgs e)
		{
			//Set MonthView
			ScreenMonthView();

			// The task list is left without changing any task.
			TransitionAnim(cont.imgScreenShot, AnimationSpeed, "bck");
		}

		private void TaskSubject(object sender, ShortClickEventArgs e)
		{
			// Clears any selected row and hides the date wheel, so the subject popup is the only
			// active editor.
			ListFullScreenFrame.ResetSelected();
			DateWheel.Visible = false;

			ListFullScreenFrame.Draw();

			// Prefills the box with the current subject, so pressing OK without edits keeps it.
			txtbox.Text = Task.Subject;

			this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "dwn");

			// The box is shown and focused only after the animation finishes.
			txtbox.Visible = true;
			txtbox.Focus();
		}

		private void TaskOKSubject(object sender, ShortClickEventArgs e)
		{
			txtbox.Visible = false;
			this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "up");

			// Read here, before the box is cleared below.
			Task.Subject = txtbox.Text;

			txtbox.Text = "";

			// The four strings follow the row order built in ScreenAddTask: subject, due date,
			// Save, Cancel.
			string[] InfoTask = new string[4];

			InfoTask[0] = MainRM.GetString("Subject") + ": " + Task.Subject;

			if ((Task.DueDate.Year == 4501 && Task.DueDate.Month == 1 && Task.DueDate.Day == 1) == true)
				InfoTask[1] = MainRM.GetString("Due Date") + ": None";
			else
				InfoTask[1] = MainRM.GetString("Due Date") + ": " + Task.DueDate.ToShortDateString() + " " + MainRM.GetString("at") + " " + Task.ReminderTime.ToShortTimeString();

			InfoTask[2] = MainRM.GetString("Save");
			InfoTask[3] = MainRM.GetString("Cancel");

			ListFullScreenFrame.UpdateTextButtonText(InfoTask);

			// Repaints the form, so OnPaint redraws the updated rows into the back buffer.
			this.Invalidate();
		}

		private void TaskDueDate(object sender, ShortClickEventArgs e)
		{
			ListFullScreenFrame.ResetSelected();
			((OtO.LightControls.Button)sender).Selected = true;

			// This only reveals the wheel; the due date changes when the wheel's short click
			// reaches UpdateTaskDueDate.
			DateWheel.Visible = true;

			ListFullScreenFrame.Invalidate();
		}

		private void UpdateTaskDueDate(object sender, ShortClickEventArgs e)
		{
			// Due date and reminder time both take the wheel value, so the time shown on the row
			// is the wheel's time.
			Task.DueDate = DateWheel.DateTime;
			Task.ReminderTime = DateWheel.DateTime;

			string[] InfoTask = new string[4];

			InfoTask[0] = MainRM.GetString("Subject") + ": " + Task.Subject;

			if ((Task.DueDate.Year == 4501 && Task.DueDate.Month == 1 && Task.DueDate.Day == 1) == true)
				InfoTask[1] = MainRM.GetString("Due Date") + ": None";
			else
				InfoTask[1] = MainRM.GetString("Due Date") + ": " + Task.DueDate.ToShortDateString() + " " + MainRM.GetString("at") + " " + Task.ReminderTime.ToShortTimeString();

			InfoTask[2] = MainRM.GetString("Save");
			InfoTask[3] = MainRM.GetString("Cancel");

			ListFullScreenFrame.UpdateTextButtonText(InfoTask);

			this.Invalidate();
		}

		private void SaveTask(object sender, ShortClickEventArgs e)
		{
			// A short-lived session adds the draft to the device task store and is then disposed.
			OutlookSession sess_AddTask = new OutlookSession();
			sess_AddTask.Tasks.Items.Add(Task);
			sess_AddTask.Dispose();

			//Set MonthView
			ScreenMonthView();

			// "pop" grows the month view out from the centre of the screen.
			TransitionAnim(cont.imgScreenShot, AnimationSpeed, "pop");

			// A new Task is created because the saved object has already been added to the store.
			Task = new Task();
		}

		//Event methods

		protected void CallAddEvent(object sender, ShortClickEventArgs e)
		{
			// ScreenAddEvent replaces ListFullScreenFrame, so its snapshot is the one that slides
			// in.
			ScreenAddEvent();
			TransitionAnim(ListFullScreenFrame.imgScreenShot, AnimationSpeed, "fwd");
		}

		protected void CallAddEventDetails(object sender, ShortClickEventArgs e)
		{
			// The details screen edits the same Event draft; only the view changes.
			ScreenAddEvent_Details();
			TransitionAnim(ListFullScreenFrame.imgScreenShot, AnimationSpeed, "fwd");
		}

		/// <summary>
		/// Builds the first add-event form. The subject and location rows share EventSbjLocation
		/// and are told apart by Name, Details opens the second form, and cont becomes a hidden
		/// popup for typing.
		/// </summary>
		private void ScreenAddEvent()
		{
			//Initialize Screen
			Screen = new Screen();

			Screen.Parent = this;

			BtnEntry[] EntriesAddEvent = new BtnEntry[5];

			EntriesAddEvent[0].Text = MainRM.GetString("Subject") + ": " + Event.Subject;
			EntriesAddEvent[0].Name = "EventSubject";
			EntriesAddEvent[0].ShortClickEventHandler += new ShortClickEventHandler(this.EventSbjLocation);

			EntriesAddEvent[1].Text = MainRM.GetString("Location") + ": " + Event.Location;
			EntriesAddEvent[1].Name = "EventLocation";
			EntriesAddEvent[1].ShortClickEventHandler += new ShortClickEventHandler(this.EventSbjLocation);

			EntriesAddEvent[2].Text = MainRM.GetString("Details") + "...";
			EntriesAddEvent[2].ShortClickEventHandler += new ShortClickEventHandler(this.CallAddEventDetails);

			EntriesAddEvent[3].Text = MainRM.GetString("Save");
			EntriesAddEvent[3].Name = "EventSave";
			// This Save is named EventSave, which SaveEvent treats as the final store.
			EntriesAddEvent[3].ShortClickEventHandler += new ShortClickEventHandler(this.SaveEvent);
			EntriesAddEvent[3].HStringAlignment = StringAlignment.Center;

			EntriesAddEvent[4].Text = MainRM.GetString("Cancel");
			EntriesAddEvent[4].Name = "EventCancel";
			EntriesAddEvent[4].ShortClickEventHandler += new ShortClickEventHandler(this.CancelEvent);
			EntriesAddEvent[4].HStringAlignment = StringAlignment.Center;

			ListFullScreenFrame = new ListFullScreenFrame(imgBackground, this, EntriesAddEvent, MainRM.GetString("Add Event"));
			ListFullScreenFrame.Parent = this;
			ListFullScreenFrame.Focus = true;
			ListFullScreenFrame.Visible = true;

			Screen.add(ListFullScreenFrame);

			//EventSbjLocation
			cont = new OtO.LightControls.Container(imgSmallBackground);

			cont.X = (this.ClientSize.Width - cont.Width) / 2;
			cont.Parent = this;
			cont.Height = cont.Width;
			cont.Focus = false;

			cont.Visible = false;

			OtO.LightControls.Label lblEventComment = new OtO.LightControls.Label();
			lblEventComment.Parent = this;
			lblEventComment.Position = new Rectangle(cont.X, cont.Y, cont.Width, 30);
			lblEventComment.Font = FontBold;
			lblEventComment.FontColor = Color.FromArgb(198, 198, 198);

			// Default label text; EventSbjLocation sets it to subject or location before each
			// edit.
			lblEventComment.Text = MainRM.GetString("Event Subject");
			lblEventComment.HStringAlignment = StringAlignment.Center;
			cont.add(lblEventComment);

			//TextEntry
			txtbox.Location = new Point(cont.X + ((cont.Width - txtbox.Width) / 2), 50);

			//Button
			TextButton btn_EventOK = new TextButton();

			btn_EventOK.imgBtnBackground = new Bitmap(Path.Combine(AppPath, "images//btnsmall.bmp"));
			btn_EventOK.X = cont.X + ((cont.Width - btn_EventOK.Width) / 2);
			btn_EventOK.Y = 90;
			btn_EventOK.Text = MainRM.GetString("OK");
			btn_EventOK.ShortClick += new ShortClickEventHandler(this.EventOKSbjLocation);

			btn_EventOK.Font = FontBold;

			btn_EventOK.FontColor = Color.FromArgb(198, 198, 198);

			btn_EventOK.HStringAlignment = StringAlignment.Center;

			cont.add(btn_EventOK);

			Screen.add(cont);
		}

		/// <summary>
		/// Builds the event details form: start, end and reminder rows, all routed to
		/// SetEventDetails and told apart by Name, plus a hidden date wheel whose clicks go to
		/// UpdateEventDetails. cont is not replaced here.
		/// </summary>
		private void ScreenAddEvent_Details()
		{
			//Initialize Screen
			Screen = new Screen();

			Screen.Parent = this;

			BtnEntry[] EntriesAddEventDetails = new BtnEntry[5];

			EntriesAddEventDetails[0].Text = MainRM.GetString("Starts") + ": " + Event.Start.ToShortDateString() + " " + MainRM.GetString("at") + " " + Event.Start.ToShortTimeString();
			EntriesAddEventDetails[0].Name = "EventStarts";
			EntriesAddEventDetails[0].ShortClickEventHandler += new ShortClickEventHandler(this.SetEventDetails);

			EntriesAddEventDetails[1].Text = MainRM.GetString("Ends") + ": " + Event.End.ToShortDateString() + " " + MainRM.GetString("at") + " " + Event.End.ToShortTimeString();
			EntriesAddEventDetails[1].Name = "EventEnds";
			EntriesAddEventDetails[1].ShortClickEventHandler += new ShortClickEventHandler(this.SetEventDetails);

			// The reminder is shown as a whole number of minutes before Start.
			EntriesAddEventDetails[2].Text = MainRM.GetString("Remind me before") + ": " + Event.ReminderMinutesBeforeStart.ToString() + " " + MainRM.GetString("AbrMinutes");
			EntriesAddEventDetails[2].Name = "EventReminder";
			EntriesAddEventDetails[2].ShortClickEventHandler += new ShortClickEventHandler(this.SetEventDetails);

			EntriesAddEventDetails[3].Text = MainRM.GetString("Save");
			EntriesAddEventDetails[3].Name = "EventDetailsSave";
			// This Save is named EventDetailsSave, which returns to the first form instead of
			// storing.
			EntriesAddEventDetails[3].ShortClickEventHandler += new ShortClickEventHandler(this.SaveEvent);
			EntriesAddEventDetails[3].HStringAlignment = StringAlignment.Center;

			EntriesAddEventDetails[4].Text = MainRM.GetString("Cancel");
			EntriesAddEventDetails[4].Name = "EventDetailsCancel";
			EntriesAddEventDetails[4].ShortClickEventHandler += new ShortClickEventHandler(this.CancelEvent);
			EntriesAddEventDetails[4].HStringAlignment = StringAlignment.Center;

			ListFullScreenFrame = new ListFullScreenFrame(imgBackground, this, EntriesAddEventDetails, MainRM.GetString("Event Details"));
			ListFullScreenFrame.Parent = this;
			ListFullScreenFrame.Focus = true;
			ListFullScreenFrame.Visible = true;

			DateWheel = new DateWheel(imgDateWheel, (this.ClientSize.Width - 228) / 2, this.ClientSize.Height - 112, this);
			DateWheel.ShortClick += new ShortClickEventHandler(this.UpdateEventDetails);
			DateWheel.Visible = false;

			ListFullScreenFrame.add(DateWheel);

			Screen.add(ListFullScreenFrame);
		}

		/// <summary>
		/// Marks the tapped row as selected and loads the wheel with that row's value. For the
		/// reminder it shows the reminder moment: Start 10:00 with 15 minutes gives 09:45.
		/// </summary>
		private void SetEventDetails(object sender, ShortClickEventArgs e)
		{
			ListFullScreenFrame.ResetSelected();
			((OtO.LightControls.Button)sender).Selected = true;

			if (((OtO.LightControls.Button)sender).Name == "EventStarts")
				DateWheel.DateTime = Event.Start;
			else if (((OtO.LightControls.Button)sender).Name == "EventEnds")
				DateWheel.DateTime = Event.End;
			else if (((OtO.LightControls.Button)sender).Name == "EventReminder")
				DateWheel.DateTime = Event.Start.AddMinutes(0 - Event.ReminderMinutesBeforeStart);

			DateWheel.Visible = true;

			ListFullScreenFrame.Invalidate();
		}

		/// <summary>
		/// The selected row, set by SetEventDetails, decides which value the wheel writes.
		/// </summary>
		private void UpdateEventDetails(object sender, ShortClickEventArgs e)
		{
			string BtnSelected = ListFullScreenFrame.ReturnSelected();

			// Reminder minutes are Start minus the wheel time, truncated to an int: a wheel time
			// of 09:45 with Start at 10:00 gives 15, and a wheel time after Start gives a negative
			// count.
			if (BtnSelected == "EventStarts")
				Event.Start = DateWheel.DateTime;
			else if (BtnSelected == "EventEnds")
				Event.End = DateWheel.DateTime;
			else if (BtnSelected == "EventReminder")
				Event.ReminderMinutesBeforeStart = (int)Event.Start.Subtract(DateWheel.DateTime).TotalMinutes;

			// The row texts are rebuilt in the details form's order.
			string[] InfoEvent = new string[5];
			InfoEvent[0] = MainRM.GetString("Starts") + ": " + Event.Start.ToShortDateString() + " " + MainRM.GetString("at") + " " + Event.Start.ToShortTimeString();
			InfoEvent[1] = MainRM.GetString("Ends") + ": " + Event.End.ToShortDateString() + " " + MainRM.GetString("at") + " " + Event.End.ToShortTimeString();
			InfoEvent[2] = MainRM.GetString("Remind me before") + ": " + Event.ReminderMinutesBeforeStart.ToString() + " " + MainRM.GetString("AbrMinutes");

			InfoEvent[3] = MainRM.GetString("Save");
			InfoEvent[4] = MainRM.GetString("Cancel");

			ListFullScreenFrame.UpdateTextButtonText(InfoEvent);

			this.Invalidate();
		}

		private void ShowCalendar(object sender, ShortClickEventArgs e)
		{
			System.Diagnostics.ProcessStartInfo oInfo = new System.Diagnostics.ProcessStartInfo();
			// Starts the program named by CalendarApp with no arguments; the month view stays on
			// screen.
			oInfo.FileName = OtOSettings["CalendarApp"];
			oInfo.Arguments = "";
			System.Diagnostics.Process.Start(oInfo);
		}

		private void EventSbjLocation(object sender, ShortClickEventArgs e)
		{
			// e.Name is the tapped row's Name; any other name leaves the label and text unchanged
			// but still opens the popup.
			if (e.Name == "EventLocation")
			{
				cont.UpdateLabelText(MainRM.GetString("Event Location"));
				txtbox.Text = Event.Location;
			}
			else if (e.Name == "EventSubject")
			{
				cont.UpdateLabelText(MainRM.GetString("Event Subject"));
				txtbox.Text = Event.Subject;
			}

			// EditedEventField keeps which field is being edited until OK is pressed, since the OK
			// button's click carries no field name.
			EditedEventField = e.Name;

			this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "dwn");

			txtbox.Visible = true;
			txtbox.Focus();
		}

		private void EventOKSbjLocation(object sender, ShortClickEventArgs e)
		{
			// A null or unknown EditedEventField changes neither field, but the popup still
			// closes.
			if (EditedEventField == "EventLocation")
			{
				Event.Location = txtbox.Text;
			}
			else if (EditedEventField == "EventSubject")
			{
				Event.Subject = txtbox.Text;
			}

			txtbox.Visible = false;
			txtbox.Text = "";

			this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "up");

			// The texts follow the five rows of the first event form.
			string[] EntryBtnText = new string[5];

			EntryBtnText[0] = MainRM.GetString("Subject") + ": " + Event.Subject;
			EntryBtnText[1] = MainRM.GetString("Location") + ": " + Event.Location;
			EntryBtnText[2] = MainRM.GetString("Details") + "...";
			EntryBtnText[3] = MainRM.GetString("Save");
			EntryBtnText[4] = MainRM.GetString("Cancel");

			ListFullScreenFrame.UpdateTextButtonText(EntryBtnText);

			this.Invalidate();
		}

		private void CancelEvent(object sender, ShortClickEventArgs e)
		{
			//Set MonthView
			ScreenMonthView();

			TransitionAnim(cont.imgScreenShot, AnimationSpeed, "bck");

			// Any subject, location, times and reminder entered so far are discarded.
			Event = new Appointment();
		}

		/// <summary>
		/// Both event forms' Save entries come here. The entry Name decides between storing and
		/// going back, and any other Name does nothing.
		/// </summary>
		private void SaveEvent(object sender, ShortClickEventArgs e)
		{
			if (e.Name == "EventSave")
			{
				OutlookSession sess_AddAppointment = new OutlookSession();
				sess_AddAppointment.Appointments.Items.Add(Event);
				sess_AddAppointment.Dispose();

				//Set MonthView
				ScreenMonthView();

				TransitionAnim(cont.imgScreenShot, AnimationSpeed, "pop");

				Event = new Appointment();
			}

			else if (e.Name == "EventDetailsSave")
			{
				ScreenAddEvent();
				// Returns to the first form, rebuilt from the same Event draft; nothing is stored
				// yet.
				TransitionAnim(ListFullScreenFrame.imgScreenShot, AnimationSpeed, "bck");
			}
		}

		//Check Events methods

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws the current screen into the back buffer, then copies the whole buffer to the
			// form in one call.
			Screen.Draw(grBackBuffer, e.ClipRectangle);
			e.Graphics.DrawImage(imgBackBuffer, 0, 0);
		}

		/// <summary>
		/// Left empty so the background is not erased before OnPaint covers the client area with
		/// the back buffer.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{ }

		//Mouse Events

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// When the screen does not handle the release, the text box is hidden and Screen's
			// "up" animation runs.
			if (Screen.OnMouseUp(e) == false)
			{
				txtbox.Visible = false;
				this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "up");
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Screen.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Screen.OnMouseMove(e);
		}

		//Extra code

		private void ShowTasksMenu(object sender)
		{
			// Runs Screen's "dwn" animation, as DayClick does.
			this.Screen.testanim(this.CreateGraphics(), AnimationSpeed, "dwn");
		}

		private void ttt(object sender, ShortClickEventArgs e)
		{
			ScreenAddTask();
			TransitionAnim(ListFullScreenFrame.imgScreenShot, AnimationSpeed, "fwd");
		}

		//Menu Click

		private void ExitClick(object sender, EventArgs e)
		{
			Close();
		}

		//Transition animation

		private void TransitionAnim(Image Nextfrm, int AnimSpeed, string Anim)
		{
			// Moves from the frame in imgBackBuffer to Nextfrm by redrawing in a tight loop until
			// AnimSpeed milliseconds pass, then invalidates so OnPaint draws the new screen. Anim
			// picks the effect. An unknown value, or an AnimSpeed of zero or less, draws nothing.
			int time, endtime, currenttime, xcut;

			Graphics g = this.CreateGraphics();

			// Elapsed time is found by subtraction, which stays correct across an
			// Environment.TickCount wrap.
			time = Environment.TickCount;
			endtime = time + AnimSpeed;
			currenttime = Environment.TickCount;

            switch (Anim)
            {
                case "fwd":
                    while (endtime - currenttime > 0)
                    {
                        // The offset grows linearly with elapsed time: with a 238-pixel client and
                        // 300 ms, after 150 ms xcut = 150 * 238 / 300 = 119, half the width. The
                        // old frame moves left and the new one enters from the right.
                        xcut = ((currenttime - time) * this.ClientSize.Width) / (AnimSpeed);

                        g.DrawImage(imgBackBuffer, 0 - xcut, 0);
                        g.DrawImage(Nextfrm, this.ClientSize.Width - xcut, 0); 
                        currenttime = Environment.TickCount;
                    }
                    break;

                case "bck":
                    while (endtime - currenttime > 0)
                    {
                        xcut = ((currenttime - time) * this.ClientSize.Width) / (AnimSpeed);

                        // Mirror of "fwd": the old frame moves right and the new one enters from
                        // the left.
                        g.DrawImage(imgBackBuffer, xcut, 0);
                        g.DrawImage(Nextfrm, xcut - this.ClientSize.Width, 0);
                        currenttime = Environment.TickCount;
                    }
                    break;

                case "pop":
                    int centerX = this.ClientSize.Width/2,
                        centerY = this.ClientSize.Height/2,
                        ycut;

                    while (endtime - currenttime > 0)
                    {
                        // The half-sizes grow from zero toward the centre offsets. On a 238x295
                        // client with 300 ms, after 150 ms xcut = 59 and ycut = 73, so a centred
                        // 118x146 window of Nextfrm is shown.
                        xcut = ((currenttime - time) * centerX) / (AnimSpeed);
                        ycut = ((currenttime - time) * centerY) / (AnimSpeed);

                        // A thick black border is drawn at the window's edge, then the same source
                        // rectangle of Nextfrm is copied into it, so the new screen is revealed in
                        // place without scaling.
                        g.DrawRectangle(new Pen(Color.Black, 10), new Rectangle(centerX - xcut, centerY - ycut, 2 * xcut, 2 * ycut));
                        g.DrawImage(Nextfrm, new Rectangle(centerX - xcut, centerY - ycut, 2 * xcut, 2 * ycut), new Rectangle(centerX - xcut, centerY - ycut, 2 * xcut, 2 * ycut), GraphicsUnit.Pixel);

                        currenttime = Environment.TickCount;
                    }                        
                    break;                    
            }
			
            // The loop ends before the final step, so this full repaint completes the transition.
            this.Invalidate();

			g.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the designer container when disposing and it is set, then lets Form release
			// its own resources.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			//
			// MainForm
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(238, 295);
			this.Text = "OtO";
			this.Name = "MainForm";
		}
	}
}
