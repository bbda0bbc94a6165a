/*
 * Starts OtO's main form inside a fresh temporary directory. It writes the config, points the
 * Outlook store, HOME and the Mono registry there, and then shows and pumps the form. Tests then
 * send taps and drags straight to the form's protected mouse handlers and read private state by
 * reflection, with Get walking the class chain. Each action ends with Pump, so queued painting and
 * timers run before the next step. Dispose closes the form if still open and removes the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using OtO;
using OtO.LightControls;

namespace OtO.Tests
{
    /// <summary>
    /// Starts OtO's MainForm as Main does, with its own OtO.config beside OtO.exe, the Pocket
    /// Outlook store in a temporary file (WINCE_OUTLOOK), and taps sent to the form's mouse handlers.
    /// </summary>
    internal sealed class OtOApp : IDisposable
    {
        /// <summary>
        /// Both public and private instance members; Get adds DeclaredOnly while it walks up the
        /// class chain.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public readonly string Dir;
        public readonly string Store;
        public readonly string Log;
        public readonly MainForm Form;

        public OtOApp(bool externalTasksApp = false)
        {
            // A new GUID per app keeps each test's store, log and scripts apart.
            Dir = Path.Combine(Path.GetTempPath(), "oto-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Store = Path.Combine(Dir, "outlook.xml");
            Log = Path.Combine(Dir, "started.log");
            Environment.SetEnvironmentVariable("WINCE_OUTLOOK", Store);
            Environment.SetEnvironmentVariable("HOME", Dir);
            // HOME and MONO_REGISTRY_PATH keep Mono's registry writes inside the test directory.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));

            string calendar = Script("calendar");
            string tasks = Script("tasks");
            // The config must sit beside OtO.exe, so it is overwritten for every app; this is one
            // reason tests run one at a time.
            string appDir = Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(appDir, "OtO.config"),
                "<OtO><CalendarSettings>" +
                "<add key=\"FirstDayOfWeek\" value=\"Monday\" />" +
                "<add key=\"FirstWeekEndDay\" value=\"Saturday\" />" +
                "<add key=\"FlipNextMonthGesture\" value=\"RightToLeft\" />" +
                "</CalendarSettings><GeneralSettings>" +
                "<add key=\"AnimationSpeed\" value=\"5\" />" +
                "<add key=\"TasksApp\" value=\"" + (externalTasksApp ? tasks : "OtO") + "\" />" +
                "<add key=\"CalendarApp\" value=\"" + calendar + "\" />" +
                "</GeneralSettings></OtO>");

            Form = new MainForm();
            Form.Show();
            // Lets the form finish its first layout and paint before a test taps it.
            Pump();
        }

        /// <summary>
        /// Writes a shell script that appends its own name to the log, and makes it executable so
        /// it can be started. The returned path becomes CalendarApp or, when asked, TasksApp.
        /// </summary>
        private string Script(string name)
        {
            string path = Path.Combine(Dir, name + ".sh");
            File.WriteAllText(path, "#!/bin/sh\necho " + name + " >> '" + Log + "'\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public static object Get(object o, string name)
        {
            // GetField on a derived type does not return private fields of its base classes, so
            // each class in the chain is asked in turn. MissingFieldException is thrown when no
            // class declares the name.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public object Get(string name)
        {
            return Get(Form, name);
        }

        public void Pump()
        {
            // Three rounds of DoEvents with a short sleep give time for messages raised while
            // handling earlier ones.
            for (int i = 0; i < 3; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        private void Mouse(string handler, int x, int y, MouseButtons button)
        {
            // Calls the protected handler directly on the form, bypassing real input, with one
            // click and no wheel delta.
            typeof(Control).GetMethod(handler, Any).Invoke(Form, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
            Pump();
        }

        public void Tap(int x, int y)
        {
            Mouse("OnMouseDown", x, y, MouseButtons.Left);
            Mouse("OnMouseUp", x, y, MouseButtons.Left);
        }

        public void Tap(Point p)
        {
            Tap(p.X, p.Y);
        }

        public void Drag(int x0, int y0, int x1, int y1)
        {
            Mouse("OnMouseDown", x0, y0, MouseButtons.Left);
            // The midpoint move gives the form at least one intermediate position, as a real drag
            // would.
            Mouse("OnMouseMove", (x0 + x1) / 2, (y0 + y1) / 2, MouseButtons.Left);
            Mouse("OnMouseMove", x1, y1, MouseButtons.Left);
            Mouse("OnMouseUp", x1, y1, MouseButtons.Left);
        }

        /// <summary>
        /// Drags one column of the shown date wheel: 0 date, 1 hour, 2 minute, 3 AM/PM; dy &lt; 0 is up.
        /// </summary>
        public void Wheel(int column, int dy)
        {
            LightControl w = (LightControl)Get("DateWheel");
            // Horizontal offsets of the four columns within the wheel.
            int x = w.X + new[] { 60, 138, 173, 208 }[column];
            // The drag is centred 56 pixels below the wheel's top. For dy -50 it runs from Y+81 up
            // to Y+31.
            Drag(x, w.Y + 56 - dy / 2, x, w.Y + 56 + dy / 2);
        }

        /// <summary>
        /// Sets the text directly; no key events are raised.
        /// </summary>
        public void Type(string text)
        {
            ((TextBox)Get("txtbox")).Text = text;
        }

        public LightControl[] DayCells()
        {
            return ((Array)Get(Get("MonthView"), "MonthViewDays")).Cast<LightControl>().ToArray();
        }

        public static Point Centre(LightControl c)
        {
            return new Point(c.X + c.Width / 2, c.Y + c.Height / 2);
        }

        /// <summary>
        /// The centre of the cell of this day of the shown month.
        /// </summary>
        public Point Day(int day)
        {
            // Throws InvalidOperationException when no cell carries that day.
            return Centre(DayCells().First(c => c.Name == day.ToString()));
        }

        public List<LightControls.Container> Containers
        {
            // Read from the form's Screen field; the tests treat index 0 as the shown container.
            get { return ((Screen)Get("Screen")).Containers.Cast<LightControls.Container>().ToList(); }
        }

        /// <summary>
        /// The subjects of the rows in the shown task list.
        /// </summary>
        public string[] Rows()
        {
            object list = Containers[0];
            // Reads each item's private name field from the list's ListItems field.
            return ((System.Collections.IEnumerable)Get(list, "ListItems")).Cast<object>().Select(i => (string)Get(i, "name")).ToArray();
        }

        public XElement[] Stored(string kind)
        {
            // The store file exists only once something has been written, so no file means no
            // items.
            if (!File.Exists(Store))
                return new XElement[0];
            return XDocument.Load(Store).Root.Elements(kind).ToArray();
        }

        public bool Started(string name)
        {
            // Up to 100 checks 50 ms apart, about five seconds, since the scripts run in separate
            // processes.
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(Log) && File.ReadAllText(Log).Contains(name))
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public void Dispose()
        {
            // A test may already have disposed the form, for example through the Exit menu item.
            if (!Form.IsDisposed)
                Form.Dispose();
            Pump();
            Environment.SetEnvironmentVariable("WINCE_OUTLOOK", null);
            // Deleting the directory is best effort; an IOException is ignored.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
