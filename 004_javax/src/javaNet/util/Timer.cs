/*
 * Provides a Java-style Timer built on Windows Forms timers. Each schedule call makes a WinTimerEx
 * mapped to its task, and OnTick runs the task, then either disposes the timer (one-shot or
 * canceled) or re-arms it with the period. Calls from a thread other than CurrentThread are
 * queued, and a message is posted to the display's message window, while ScheduleHandler takes one
 * queued request and schedules it again. One-shot timers longer than two minutes are also listed
 * so ValidateTimers can fire those whose interval has passed by wall clock. On Pocket PC,
 * StartTimersTracking starts a power-notification thread and StopTimersTracking signals its stop
 * event.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

namespace javaNet.util
{
    public class Timer
    {
        private static object s_asyncTasksQueueSyncObj = new object();
        private static Queue s_asyncTasksQueue = new Queue();
        /// <summary>
        /// Maps each WinTimerEx to its TimerTask for this Timer instance; compound updates also
        /// lock its SyncRoot.
        /// </summary>
        private System.Collections.Hashtable m_timerToTask = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
        /// <summary>
        /// Shared by all Timer instances, and holds only long one-shot timers.
        /// </summary>
        private static ArrayList _watchedTimers = ArrayList.Synchronized(new ArrayList());
        private static Thread _trackingThread = null;
        private static Thread _powerNotificationThread = null;
        private static IntPtr _trackingStoppedEvent = IntPtr.Zero;
        private static IntPtr _powerNotificationEvent = IntPtr.Zero;
        int maxSpinCount = 100;
        /// <summary>
        /// schedule compares the calling thread against this field. While it is null or another
        /// thread, every call takes the queued path, including the call made from ScheduleHandler.
        /// </summary>
        public static Thread CurrentThread;
        private class TaskInfo
        {
            public TimerTask task;
            public long delay;
            public long period;
            
            public TaskInfo(TimerTask task, long delay, long period)
            {
                this.task = task;
                this.delay = delay;
                this.period = period;
            }
        };

        /// <summary>
        /// Handles at most one queued request per call, matching one posted message per request;
        /// requests whose task was canceled meanwhile are dropped.
        /// </summary>
        public static void ScheduleHandler()
        {
            lock (Timer.s_asyncTasksQueueSyncObj)
            {
                if (s_asyncTasksQueue.Count > 0)
                {
                    TaskInfo taskInfo = s_asyncTasksQueue.Dequeue() as TaskInfo;
                    if (taskInfo != null && !taskInfo.task.Canceled)
                        taskInfo.task.Timer.schedule(taskInfo.task, taskInfo.delay, taskInfo.period);
                }
            }
        }

        public void schedule(TimerTask task, long delay)
        {
            // A period of -1 marks the task as one-shot.
            schedule(task, delay, -1);
        }

        public static TimerTask curScheduleTask = null;
        public static int curPeriod = 0;
        public static int curDelay = 0;

        public void schedule(TimerTask task, long delay, long period)
        {
            if (task == null)
                return;
                
            // Windows Forms timers must be made on the UI thread, so other threads queue the
            // request and post WM_USER_SETTIMER to the display's message window.
            if (CurrentThread != Thread.CurrentThread)
            {
                lock (Timer.s_asyncTasksQueueSyncObj)
                {
                    task.Timer = this;
                    TaskInfo taskInfo = new TaskInfo(task, delay, period);
                    s_asyncTasksQueue.Enqueue(taskInfo);
                    javax.microedition.lcdui.Display disp = javax.microedition.lcdui.Display.getDisplay(null);
                    Microsoft.WindowsCE.Forms.Message winMsg = Microsoft.WindowsCE.Forms.Message.Create(disp.MsgWindow.Hwnd, javax.microedition.lcdui.Display.DisplayMessageWindow.WM_USER_SETTIMER, IntPtr.Zero, IntPtr.Zero);

                    Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref winMsg);
                    return;
                }
            }

            lock (m_timerToTask.SyncRoot)
            {
                WinTimerEx winTimer = new WinTimerEx();

                // Delays up to 50 ms use an interval of 1 (the shortest a Windows Forms timer takes
                // here), e.g. 30 gives 1 and 51 stays 51. The int cast wraps delays past Int32.MaxValue.
                winTimer.Interval = (int)delay <= 50 ? 1 : (int)delay;
                winTimer.Tick += new EventHandler(OnTick);
                m_timerToTask[winTimer] = task;

                task.WinTimer = winTimer;
                task.Timer = this;
                // Only -1 means one-shot; any other period, including 0, is treated as periodic.
                task.IsPeriodic = !(-1 == period);
                task.Period = period;
                // One-shot delays above 120,000 ms are watched; for example, 150,000 is added and
                // 60,000 is not.
                if (!task.IsPeriodic && delay > (1000 * 2 * 60))
                {
                    _watchedTimers.Add(winTimer);
                }
                // Setting Enabled through WinTimerEx also records the start time that
                // ValidateTimer measures from.
                winTimer.Enabled = true;
            }
        }

        protected void OnTick(object sender, EventArgs e)
        {
            lock (m_timerToTask.SyncRoot)
            {
                if (sender is WinTimerEx)
                {
                    WinTimerEx winTimer = (WinTimerEx)sender;
                    TimerTask task = (TimerTask)m_timerToTask[winTimer];
                    if (task != null && !task.Canceled)
                    {
                        task.run();
                        // The task may cancel itself inside run, so the flag is checked again
                        // afterwards.
                        if (task.Canceled)
                        {
                            RemoveTimer(winTimer);
                        }
                        else
                        {
                            if (!task.IsPeriodic)
                                RemoveTimer(winTimer);
                            else
                            {
                                // The first tick waits for the delay and later ticks wait for the
                                // period, with the same 50 ms rule; re-enabling also resets the
                                // wait start time.
                                winTimer.Interval = (int)task.Period <= 50 ? 1 : (int)task.Period;
                                winTimer.Enabled = true;
                            }
                        }
                    }
                    else
                        RemoveTimer(winTimer);
                }
            }
        }

        private void RemoveTimer(WinTimerEx winTimer)
        {
            lock (m_timerToTask.SyncRoot)
            {
                _watchedTimers.Remove(winTimer);
                m_timerToTask.Remove(winTimer);
                winTimer.Enabled = false;
                winTimer.Dispose();
            }
        }
        /// <summary>
        /// Only flags the tasks; each timer is removed and disposed at its next tick, when OnTick
        /// sees the flag.
        /// </summary>
        public void cancel()
        {
            lock (m_timerToTask.SyncRoot)
            {
                foreach (Object t in m_timerToTask.Values)
                {
                    TimerTask task = t as TimerTask;
                    if (task != null)
                        task.Canceled = true;
                }
            }
        }

        public static void StartTimersTracking()
        {
            if (PlatformDetection.IsPocketPC())
            {
                // The stop event is manual-reset, so it stays signaled once set; the power event
                // auto-resets. Both start unsignaled.
                _trackingStoppedEvent = Win32Interop.CreateEventW(IntPtr.Zero, 1, 0, null);
                _powerNotificationEvent = Win32Interop.CreateEventW(IntPtr.Zero, 0, 0, null);
                _powerNotificationThread = new Thread(new ThreadStart(PowerNotificationThread));
                _powerNotificationThread.Start();
            }
        }

        public static void StopTimersTracking()
        {
            if (PlatformDetection.IsPocketPC())
            {
                Win32Interop.SetEvent(_trackingStoppedEvent);
            }
        }

        public static void ValidateTimers()
        {
            lock (_watchedTimers.SyncRoot)
            {
                // Walks backwards because a late timer's Tick runs OnTick, which can remove that
                // timer from this list.
                for (int i = _watchedTimers.Count - 1; i >= 0; i--)
                {
                    ((WinTimerEx)_watchedTimers[i]).ValidateTimer();
                }
            }
        }

        private static void PowerNotificationThread()
        {
            WMUtils.PowerNotificationThread(_trackingStoppedEvent);
        }
    }

    /// <summary>
    /// Windows Forms timer whose Tick and Enabled hide the base members. Tick re-raises the base
    /// tick, and setting Enabled to true stamps the time, so ValidateTimer can detect a wait that
    /// has overrun.
    /// </summary>
    public class WinTimerEx : System.Windows.Forms.Timer
    {
        private DateTime _startWaiting;

        public event EventHandler Tick;

        public WinTimerEx()
        {
            base.Tick += new EventHandler(OnBaseTick);
        }

        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (value)
                    _startWaiting = DateTime.Now;
                base.Enabled = value;
            }
        }

        protected void OnBaseTick(object sender, EventArgs e)
        {
            if (Tick != null)
                Tick(sender, e);
        }

        public void ValidateTimer()
        {
            TimeSpan diff = DateTime.Now - _startWaiting;
            // Fires by hand when more wall-clock time than Interval has passed since the last
            // enable; for example, 200,000 ms elapsed against an Interval of 180,000 fires. The
            // base timer is disabled first.
            if (diff > TimeSpan.FromMilliseconds(base.Interval))
            {
                base.Enabled = false;
                Tick(this, new EventArgs());
            }
        }
        bool _isPeriodic = true;
    }
}
