using System;
using javaNet.util;
using javaNet.lang;

namespace com.yahoo.go.skinui
{
	
	/// <summary> UITimerThread uses Timer for performing
	/// idle time and periodical tasks
	/// After timer is instantiated one have to register UITimerTask
	/// to perform user specific task. This can be done by calling 
	/// registerPeriodicTask() or schedule()
	/// </summary>
	/// <seealso cref="TimerTask">
	/// </seealso>
	public class UITimerThread:TimerTask
	{
		public static readonly byte IDLE_PRIO_LOW = 0;
		public static readonly byte IDLE_PRIO_HIGH = (byte) 255;
		
		/*Really sucks to have the class referencing itself*/
		private static UITimerThread s_singleton = new UITimerThread();
		
		/* Times in ms*/
		
		public static long s_lastActivity = javaNet.lang.System.currentTimeMillis();
		
		public static long s_lastBackgroundActivity = javaNet.lang.System.currentTimeMillis();
		private static int s_idleTimeThreshold = 10000;// 10 sec
		private static int s_idleTimeNightTimeThreshold = 10 * 60 * 1000;// 10 min
		private static int s_hiberTime = 24 * 60 * 60000; // 1 day
		private static bool bHibernated = false;
		private static bool m_leftHibernateDuringNighttime = false;
		private static bool m_hibernatedDuringNighttime = false;
		
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		
		private const byte EV_PROCESS_IDLE = (byte) 1;
		private const byte EV_PROCESS_UPDATE = (byte) 2;
		public const byte EV_IDLE = (byte) 4;
		public const byte EV_HIBERNATE = (byte) 8; // HIBERNATE notification
		public const byte EV_WAKEUP = (byte) 16; // WAKEUP notification
		public const byte EV_UPDATE = (byte) 32; // Online Update

		internal const int WAIT_FOR_IDLE = 0;
		internal const int NEEDS_IDLE_PROCESSING = 1;
		internal const int ALL_IDLE_PROCESSED = 2;
		internal const int NEEDS_UPDATE_PROCESSING = 4;
		internal const int ALL_UPDATE_PROCESSED = 8;
		internal const int WAIT_FOR_UPDATE = 16;
		
		private int m_nIdleMode = WAIT_FOR_IDLE;
		private int m_nUpdateMode = WAIT_FOR_UPDATE;


		/* listener tables*/
        private static Hashtable s_hashListener = new Hashtable(5);
        private static Hashtable s_hashListenerPrios = new Hashtable(5);
        private static Vector s_hashListenerOrder = new Vector();
		
		private static Timer m_wakeupTimer;

		/* The one and only Timer */
		private static Timer s_timer;

		private static int s_custom_task_id = 0;
		
		private static Hashtable s_customTaskTable = new Hashtable();
		
		/// <summary> Creates UITimerThread's singleton object and starts the timer
		/// </summary>
		private int m_nightTimeDelay = 0;
		private UITimerThread()
		{
			// Minutes added to the nighttime wake-up, 0 to 29, so instances spread their
			// post-night refreshes instead of all waking at 05:45.
			m_nightTimeDelay = new System.Random().Next(30);

			s_timer = new Timer();
			// The singleton schedules itself on the shared timer: run() fires immediately and then
			// every 3000 ms. Creating another instance replaces s_timer, which is how
			// processWakeup restarts the scheduler after stop().
			s_timer.schedule(this, 0L, 3000L);
		}

		/// <summary> Creates UITimerThread task to be performed
		/// Default Delay is no delay so the task will be
		/// executed at once.
		/// </summary>
		/// <param name="comp">final Component comp componentm must implement UITimerListener
		/// </param>
		/// <param name="delay">final int Delay of timer in ms
		/// </param>
		/// <param name="period">final int Period in ms
		/// </param>
		public static int registerPeriodicTask(Component comp, int delay, int period, System.Object[] userdata)
		{
			lock (typeof (UITimerThread))
			{
				if (s_timer != null)
				{
					s_custom_task_id++;
					// The Integer 1 marks this as a repeating task, while registerOneTimeTask
					// passes 0. The id is also the key for cancelTask.
					EventTask t = new EventTask(1, new System.Object[]{comp, new Integer(1), new Integer(s_custom_task_id), userdata}, false);
					s_customTaskTable.put(new Integer(s_custom_task_id), t);
					s_timer.schedule(t, delay, period);
					return s_custom_task_id;
				}
				else
				{
					// -1 means the timer is stopped or hibernated. cancelTask ignores -1, so the
					// returned value can be handed back without a check.
					return - 1;
				}
			}
		}
		/// <summary> Creates UITimerThread task to be performed
		/// Default Delay is no delay so the task will be
		/// executed at once.
		/// </summary>
		/// <param name="comp">final Component comp componentm must implement UITimerListener
		/// </param>
		/// <param name="delay">final int Delay of timer in ms
		/// </param>
		public static int registerOneTimeTask(Component comp, int delay, System.Object[] userdata)
		{
			lock (typeof (UITimerThread))
			{
				return registerOneTimeTaskObject(comp, delay, userdata);
			}
		}
		public static int registerOneTimeTask(com.yahoo.go.app.PanelController comp, int delay, System.Object[] userdata)
		{
			lock (typeof (UITimerThread))
			{
				return registerOneTimeTaskObject(comp, delay, userdata);
			}
		}
		private static int registerOneTimeTaskObject(System.Object comp, int delay, System.Object[] userdata)
		{
			lock (typeof (UITimerThread))
			{
				// Only these two types are accepted. Any other object returns -1 without using up
				// an id.
				if (comp is Component || comp is com.yahoo.go.app.PanelController)
				{
					if (s_timer != null)
					{
						s_custom_task_id++;
                        EventTask t = new EventTask(1, new System.Object[] { comp, new Integer(0), new Integer(s_custom_task_id), userdata }, false);
						s_customTaskTable.put(new Integer(s_custom_task_id), t);
						s_timer.schedule(t, delay);
						return s_custom_task_id;
					}
					else
					{
						return - 1;
					}
				}
				else
				{
					return - 1;
				}
			}
		}
		/// <summary> Cancels rescheduled task
		/// </summary>
		public static void  cancelTask(int id)
		{
			lock (typeof (UITimerThread))
			{
				if (id == - 1)
					return ;
				// Removing from the table first means a second cancel with the same id finds
				// nothing and does nothing.
				EventTask t = (EventTask) s_customTaskTable.remove(new Integer(id));
				if (t != null && s_timer != null)
				{
					// Oracle JVM have strange memory leak in case of
					// calling s_timer.cancel() in idle task
					// a way to remove event from all event queue from timer
					// is to cancell single task
					try
					{
						// Only this task is cancelled. The shared timer and its other tasks keep
						// running.
						t.cancel();
					}
					catch (System.Exception e)
					{
					}
				}
			}
		}
		
		public override void  run()
		{
			com.yahoo.go.util.DelayedStoreCache.instance().startStoring();
			
			if (com.yahoo.go.app.LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && com.yahoo.go.app.LocalManager.CELL_DATA_TRACKING_ENABLED && com.yahoo.go.app.RallaLin.s_fullyStarted)
			{
				com.yahoo.go.app.LocalManager.trackCellData(null, false, null, false);
			}
			
			// Check if there is need to perform online refresh
			if (com.yahoo.go.app.RallaLin.s_rallalin.getOnlineConnectionPeriod() != - 1)
			{
				try
				{
					// ALL_UPDATE_PROCESSED only lasts until the next tick. It goes back to waiting
					// so the period check above can start the next cycle.
					if (m_nUpdateMode == ALL_UPDATE_PROCESSED)
					{
						m_nUpdateMode = WAIT_FOR_UPDATE;
					}

					if (com.yahoo.go.app.RallaLin.s_rallalin.m_panelRegistered)
					{
						// Every refresh interval
						if (m_nUpdateMode == WAIT_FOR_UPDATE &&
							com.yahoo.go.app.RallaLin.s_rallalin.getLastUpdate() + com.yahoo.go.app.RallaLin.s_rallalin.getOnlineConnectionPeriod() * 60 * 1000 <= javaNet.lang.System.currentTimeMillis())
						{
							resetUpdateStatus();
						}
						
						if (m_nUpdateMode == NEEDS_UPDATE_PROCESSING)
						{
							// The refresh waits until the user has been inactive longer than
							// s_idleTimeThreshold and the worker thread is quiet. Otherwise it is
							// retried on the next 3 s tick.
							if ((javaNet.lang.System.currentTimeMillis() - s_lastActivity > s_idleTimeThreshold) && !com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking())
							{
								long nowInMills;
								long nightOptStopTime;
								lock (typeof (com.yahoo.go.util.Util))
								{
									Calendar calendar = com.yahoo.go.util.Util.getCalendar(null);
									nowInMills = calendar.getTime().getTime();
									
									if (calendar.get(Calendar.HOUR_OF_DAY) >= 22)
									{
										calendar.set(Calendar.HOUR_OF_DAY, 5);
										calendar.set(Calendar.MINUTE, 45);
										nightOptStopTime = calendar.getTime().getTime();
										// After 22:00 the target is tomorrow's 05:45. Example: at
										// 23:10 with a delay of 12, the wake-up is 05:57 the next
										// day.
										nightOptStopTime += 24 * 60 * 60 * 1000;
										// random delay from 0 to 30 minutes
										nightOptStopTime += m_nightTimeDelay * 60 * 1000;
									}
									else if (calendar.get(Calendar.HOUR_OF_DAY) < 5 || 
										(calendar.get(Calendar.HOUR_OF_DAY) == 5 && calendar.get(Calendar.MINUTE) < 45))
									{
										calendar.set(Calendar.HOUR_OF_DAY, 5);
										calendar.set(Calendar.MINUTE, 45);
										// Between 00:00 and 05:44 the target is today's 05:45 plus
										// the random delay, so nightOptStopTime stays ahead of
										// now.
										nightOptStopTime = calendar.getTime().getTime();
										// random delay from 0 to 30 minutes
										nightOptStopTime += m_nightTimeDelay * 60 * 1000;
									}
									else
									{
										// -1 is always less than now, so betweenNightOptTimes
										// becomes false and the refresh runs at once.
										nightOptStopTime = - 1;
									}
								}
								
								// Checks to see if it is between 22:00 and 5:45
								bool betweenNightOptTimes = nightOptStopTime > nowInMills;
								
								// Only enter hibernate during nighttime if we did not just
								// leave a nighttime hibernation
								bool inNightTimeHibernation = betweenNightOptTimes && 
									(javaNet.lang.System.currentTimeMillis() - s_lastActivity > s_idleTimeNightTimeThreshold) &&
									(!m_leftHibernateDuringNighttime);
								
								// A refresh runs right away when night optimization is off, when
								// it is daytime, or on the first pass after waking from a night
								// hibernation. Clearing the flag afterwards lets the next night
								// hibernate again.
								if (!com.yahoo.go.app.RallaLin.s_rallalin.usingNightTimeOptimization() || m_leftHibernateDuringNighttime || !betweenNightOptTimes)
								{
									// Start mail refresh now
									processUpdateData();
									m_leftHibernateDuringNighttime = false;
								}
								else if (inNightTimeHibernation)
								{
									// Set before hibernating so that processWakeup can tell a
									// night wake-up apart and skip the next nighttime hibernation.
									m_hibernatedDuringNighttime = true;
									if (s_timer != null)
									{
										// wakeup message
										long timeToWait = nightOptStopTime - nowInMills;
										m_wakeupTimer = new Timer();
										// The wake-up uses its own Timer because
										// processHibernate() cancels s_timer through stop(), and a
										// task on a cancelled timer would never fire.
										m_wakeupTimer.schedule(new AnonymousClassTimerTask(this), timeToWait);
									}
									
									processHibernate();
								}
							}
							// While an update is still pending, this tick ends here. Idle and
							// hibernation checks run only after every update listener has
							// finished, so each tick handles only one kind of work.
							if (m_nUpdateMode != ALL_UPDATE_PROCESSED)
								return ;
						}
					}
				}
				catch (System.Exception anyExc)
				{
				}
			}

			// Check if there is need to perform notification 
			try
			{
				// if NOTIFICATION processed and mail checking is
				// not processed is process the mail checking
				if (m_nIdleMode == ALL_IDLE_PROCESSED && !isIdle())
				{
					// Any user or background activity after a finished idle round re-arms idle
					// detection for the next inactive period.
					m_nIdleMode = WAIT_FOR_IDLE;
				}
				
				if (m_nIdleMode == WAIT_FOR_IDLE && isIdle())
				{
					m_nIdleMode = NEEDS_IDLE_PROCESSING;

					// Idle in start time reset offlime limits
					// so the list will be asked to all emails
					resetIdleStatus();
				}

				// Always process only one task (update or Idle notification
				// per seconds so all related timer threads have change to
				// perform
				if ((m_nIdleMode == NEEDS_IDLE_PROCESSING) && (javaNet.lang.System.currentTimeMillis() - s_lastActivity > s_idleTimeThreshold) && !com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking() && com.yahoo.go.app.RallaLin.s_rallalin.m_panelRegistered)
				{
					processIdle();
				}
			}
			catch (System.Exception anyExceptions)
			{
			}
			
			try
			{
				// Hibernation after very long inactivity (by default one day) is checked on every
				// tick, whatever the update or idle state.
				if (getIdleTime() >= s_hiberTime)
				{
					processHibernate();
				}
			}
			catch (System.Exception anyExceptions)
			{
			}
		}

		private bool isIdle()
		{
			// Idle needs both user activity and background activity to be older than the
			// threshold. With a 10 s threshold, a background event 4 s ago keeps the app non-idle.
			bool idle = (((javaNet.lang.System.currentTimeMillis() - s_lastActivity) > s_idleTimeThreshold) &&
				((javaNet.lang.System.currentTimeMillis() - s_lastBackgroundActivity) > s_idleTimeThreshold));
			return (idle);
		}

		/// <summary> Stops UITimerThead
		/// Stops the thread to perform tasks and terminates the thread.
		/// If new tasks are to be scheduled after this a new object
		/// must be created
		/// </summary>
		public static void  stop()
		{
			lock (typeof (UITimerThread))
			{
				if (s_timer != null)
					s_timer.cancel();
				s_timer = null;
			}
		}
		
		/// <summary> Adds idele listener
		/// 
		/// </summary>
		/// <param name="listener">idle time listener object
		/// </param>
		/// <param name="eventMask">mask of events to listener for
		/// </param>
		public static void  addIdleListener(IIdleTimeListener listener, int eventMask, int priority)
		{
			lock (typeof (UITimerThread))
			{
				// A duplicate add is ignored. The first event mask and priority stay in place
				// until the listener is removed.
				if (s_hashListener.get(listener) == null)
				{
					int i = 0;
					// The order is kept highest priority first. A new listener goes in front of
					// the first entry with a lower priority, so equal priorities keep their
					// insertion order.
					for (i = 0; i < s_hashListenerOrder.size(); i++)
					{
						IIdleTimeListener nextListener = (IIdleTimeListener) s_hashListenerOrder.elementAt(i);
						if (((Integer) s_hashListenerPrios.get(nextListener)).intValue() < priority)
							break;
					}
					s_hashListenerOrder.insertElementAt(listener, i);
					s_hashListenerPrios.put(listener, new Integer(priority));
					// Bit 1 is always set on insertion, so a new listener starts with idle
					// processing pending.
					s_hashListener.put(listener, new Integer(eventMask | 1));
				}
			}
		}
		
		/// <summary> Adds idele listener with default low priority
		/// 
		/// </summary>
		/// <param name="listener">idle time listener object
		/// </param>
		/// <param name="eventMask">mask of events to listener for
		/// </param>
		public static void  addIdleListener(IIdleTimeListener listener, int eventMask)
		{
			lock (typeof (UITimerThread))
			{
				addIdleListener(listener, eventMask, IDLE_PRIO_LOW);
			}
		}
		public static void  removeIdleListener(IIdleTimeListener listener)
		{
			lock (typeof (UITimerThread))
			{
				s_hashListener.remove(listener);
				s_hashListenerOrder.removeElement(listener);
				s_hashListenerPrios.remove(listener);
			}
		}

		// Idle processing stuff
		internal virtual void  resetIdleStatus()
		{
			lock (typeof (UITimerThread))
			{
				// Reset idle status of all idle time listeners
				// so LocalManager send notification
				Hashtable newListenerTable = new Hashtable(5);
				Enumeration hashListEnu = s_hashListener.keys();
				
				while (hashListEnu.hasMoreElements())
				{
					IIdleTimeListener nextListener = (IIdleTimeListener) hashListEnu.nextElement();
					
					Integer idleInfo = (Integer) s_hashListener.get(nextListener);
					// The listener table is rebuilt and swapped in rather than changed while its
					// keys are being enumerated.
					newListenerTable.put(nextListener, new Integer(idleInfo.intValue() | 1));
				}
				s_hashListener = newListenerTable;
			}
		}
		
		internal virtual void  processIdle()
		{
			lock (typeof (UITimerThread))
			{
				// We keep track is any other blocking threads other than notification
				// are working. If this remains true then we are all processed
				bool ALL_IDLE_PROCESSED = true;
				Hashtable newListenerTable = new Hashtable(5);
			
				Enumeration hashListOrderEnu = s_hashListenerOrder.elements();
				
				while (hashListOrderEnu.hasMoreElements())
				{
					IIdleTimeListener nextListener = (IIdleTimeListener) hashListOrderEnu.nextElement();
					int idleInfo = ((Integer) s_hashListener.get(nextListener)).intValue();
					
					//LocalManager already processed this idle status for listener
					if ((idleInfo & EV_IDLE) == 0)
					{
						newListenerTable.put(nextListener, new Integer(idleInfo));
						continue;
					}
					
					bool bOldStatus = true;
					// A listener stays pending while onIdle returns true, or while the worker is
					// busy and onIdle was not called. Any pending listener keeps the whole round
					// open, so everyone is notified again on the next tick.
					if ((idleInfo & NEEDS_IDLE_PROCESSING) > 0)
					{
                        if (!com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking())
                        {
                            bOldStatus = nextListener.onIdle(getIdleTime());
                        }
						
						// We need to notify all listeners at once.
						// so if just one of them is still idle we need
						// to keep EVENT_IDLE
						if (bOldStatus == true)
							ALL_IDLE_PROCESSED = false;
					}
					
					// New listener info
					newListenerTable.put(nextListener, (bOldStatus)?new Integer(idleInfo):new Integer(idleInfo& (~NEEDS_IDLE_PROCESSING)));
				}
				s_hashListener = newListenerTable;
				
				if (ALL_IDLE_PROCESSED == true)
				{
					m_nIdleMode = UITimerThread.ALL_IDLE_PROCESSED;
				}
			}
		}


		// Update processing stuff
		internal virtual void  resetUpdateStatus()
		{
			lock (typeof (UITimerThread))
			{
				m_nUpdateMode = NEEDS_UPDATE_PROCESSING;
				
				// Here we start Update process so reset all the states
				Hashtable newListenerTable = new Hashtable(5);
				Enumeration hashListEnu = s_hashListener.keys();
				
				while (hashListEnu.hasMoreElements())
				{
					IIdleTimeListener nextListener = (IIdleTimeListener) hashListEnu.nextElement();
					
					Integer idleInfo = (Integer) s_hashListener.get(nextListener);
					// EV_PROCESS_UPDATE marks every listener as owing an update. processUpdateData
					// clears it per listener as each one finishes.
					newListenerTable.put(nextListener, new Integer(idleInfo.intValue() | EV_PROCESS_UPDATE));
				}
				s_hashListener = newListenerTable;
			}
		}
		public virtual void  processUpdateData()
		{
			lock (typeof (UITimerThread))
			{
			// We keep track is any other blocking threads other than notification
			// are working. If this remains true then we are all processed
			bool ALL_UPDATE_PROCESSED = true;
			Hashtable newListenerTable = new Hashtable(5);
		
			Enumeration hashListOrderEnu = s_hashListenerOrder.elements();
			
			while (hashListOrderEnu.hasMoreElements())
			{
				IIdleTimeListener nextListener = (IIdleTimeListener) hashListOrderEnu.nextElement();
				int idleInfo = ((Integer) s_hashListener.get(nextListener)).intValue();
				
				//LocalManager already processed thiis update status for listener
				if ((idleInfo & EV_UPDATE) == 0)
				{
					newListenerTable.put(nextListener, new Integer(idleInfo));
					continue;
				}
				
				bool bOldStatus = true;
				if ((idleInfo & EV_PROCESS_UPDATE) > 0)
				{
                    if (!com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking())
					{
						bOldStatus = nextListener.onUpdate(javaNet.lang.System.currentTimeMillis() - com.yahoo.go.app.RallaLin.s_rallalin.getLastUpdate());
					}
					
					// We need to notify all listeners at once.
					// so if just one of them is still idle we need
					// to keep EVENT_IDLE
					if (bOldStatus == true)
						ALL_UPDATE_PROCESSED = false;
				}
				
				// New listener info
				newListenerTable.put(nextListener, (bOldStatus)?new Integer(idleInfo):new Integer(idleInfo& (~EV_PROCESS_UPDATE)));
			}
			s_hashListener = newListenerTable;
			
			if (ALL_UPDATE_PROCESSED == true)
			{
				m_nUpdateMode = UITimerThread.ALL_UPDATE_PROCESSED;
				// The last-update time advances only after every listener has finished, so a
				// partial round repeats without waiting a full period.
				com.yahoo.go.app.RallaLin.s_rallalin.setLastUpdate(javaNet.lang.System.currentTimeMillis());
			}
			}
		}
		public static void  forceUpdate()
		{
			Hashtable newListenerTable = new Hashtable(5);
			Enumeration hashListOrderEnu = s_hashListenerOrder.elements();
			
			while (hashListOrderEnu.hasMoreElements())
			{
				IIdleTimeListener nextListener = (IIdleTimeListener) hashListOrderEnu.nextElement();
				int idleInfo = ((Integer) s_hashListener.get(nextListener)).intValue();
				
				//LocalManager already processed thiis update status for listener
				if ((idleInfo & EV_UPDATE) == 0)
				{
					newListenerTable.put(nextListener, new Integer(idleInfo));
                    continue;
                }
				
				// Every EV_UPDATE listener is called once, whatever its result and whatever the
				// worker state. Its state bits are not changed.
				nextListener.onUpdate(javaNet.lang.System.currentTimeMillis() - com.yahoo.go.app.RallaLin.s_rallalin.getLastUpdate());
			}
			com.yahoo.go.app.RallaLin.s_rallalin.setLastUpdate(javaNet.lang.System.currentTimeMillis());
		}

		public virtual void  processHibernate()
		{
			lock (this)
			{
				// Stopping cancels s_timer, so no periodic or custom tasks run until processWakeup
				// builds a new instance.
				stop();
				Enumeration e = s_hashListener.keys();
				
				while (e.hasMoreElements())
				{
					IIdleTimeListener listener = (IIdleTimeListener) e.nextElement();
					int eventMask = ((Integer) s_hashListener.get(listener)).intValue();
					if ((eventMask & EV_HIBERNATE) != 0)
					{
						listener.onHibernation(getIdleTime());
					}
				}
				bHibernated = true;
				// Activity is reset so that after waking, getIdleTime() measures from the moment
				// of hibernation.
				s_lastActivity = javaNet.lang.System.currentTimeMillis();
			}
		}

		
		public virtual void  processWakeup()
		{
			lock (this)
			{
				// The idle time is captured before the reset so that listeners get the length of
				// the sleep.
				long idleTime = javaNet.lang.System.currentTimeMillis() - s_lastActivity;
			
				// reset activity
				s_lastActivity = javaNet.lang.System.currentTimeMillis();
				// A new instance creates and schedules a new s_timer, which replaces the one
				// stopped in processHibernate.
				s_singleton = new UITimerThread();
			
			
				Enumeration e = s_hashListener.keys();
			
				while (e.hasMoreElements())
				{
					IIdleTimeListener listener = (IIdleTimeListener) e.nextElement();
					int eventMask = ((Integer) s_hashListener.get(listener)).intValue();
					if ((eventMask & EV_WAKEUP) != 0)
					{
						listener.onWakeup(idleTime);
					}
				}
				bHibernated = false;
			
				if (m_hibernatedDuringNighttime)
				{
					m_hibernatedDuringNighttime = false;
					m_leftHibernateDuringNighttime = true;
				
					if (m_wakeupTimer != null)
					{
						// On a manual wake-up during the night, the pending wake-up timer is
						// cancelled so processWakeup does not run a second time.
						m_wakeupTimer.cancel();
						m_wakeupTimer = null;
					}
				}
			}
		}

		public static void  schedule(EventTask t, int delay, long period)
		{
			lock (typeof (UITimerThread))
			{
				// If the timer is stopped, the task is dropped silently.
				if (s_timer != null)
				{
					s_timer.schedule(t, delay, period);
				}
			}
		}
		
		public static void  schedule(EventTask t, int delay)
		{
			lock (typeof (UITimerThread))
			{
				if (s_timer != null)
					s_timer.schedule(t, delay);
			}
		}

		public static long getIdleTime()
		{
			return javaNet.lang.System.currentTimeMillis() - s_lastActivity;
		}
		public static Timer getTimer()
		{
			return s_timer;
		}
		public static void  setHibernationTime(int time)
		{
			s_hiberTime = time;
		}
		public static bool isHibernated()
		{
			return bHibernated;
		}
		public static void  doProcessHibernate()
		{
			s_singleton.processHibernate();
		}
		public static void  doProcessWakeup()
		{

			s_singleton.processWakeup();
		}

		/* Wakes the timer up after a nighttime hibernation */
		private class AnonymousClassTimerTask:TimerTask
		{
			private UITimerThread enclosingInstance;

			public AnonymousClassTimerTask(UITimerThread enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}

			public UITimerThread Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
			}

			public override void  run()
			{
				Enclosing_Instance.processWakeup();
			}
		}
	}
}
