/*
 * Each run, unless paused, does the job chosen by currentType and typeSpecific. Value 1
 * (PERIODIC_TASK, also TYPE_CUSTOM_TIMER's value) calls executeTimer on a Component or
 * PanelController and cancels its UITimerThread key when marked one-time. Value 0 (TYPE_ANIMATION)
 * asks a component for the next frame and repaints the area it reports.
 */
using System;
using javaNet.lang;
using javaNet.util;
using com.yahoo.go.app;
namespace com.yahoo.go.skinui
{
	
	/**
	* TimerTask subclass scheduled by UITimerThread. Implements the run method to redraw components
	* @see UITimerThread
	* @see TimerTask
	*/
	public class EventTask:TimerTask
	{
		//**********************************************************************
		//	CONSTANTS
		//**********************************************************************
		
		internal const int MBOOSTER_MAX_INSTANCES = 50;
		
		public const int ONE_TIME_TASK = 0;
		public const int PERIODIC_TASK = 1;
		
		public const int TYPE_ANIMATION = 0;
		public const int TYPE_CUSTOM_TIMER = 1;
		
		public int currentType;
		/// <summary>
		/// Periodic layout: [0] target, [1] boxed task type, [2] boxed timer key, [3] user data
		/// array. Animation layout: [0] boxed animation ID, [1] component.
		/// </summary>
		private System.Object[] typeSpecific;
		
		/// <summary>
		/// Makes the first frame get -1 instead of an elapsed time.
		/// </summary>
		private bool m_firstRun = true;
		private long lastRuntIme;
		
		private bool pausedState = false;
		
		public EventTask(int type, System.Object[] typeSpecific, bool pause)
		{
			currentType = type;
			this.typeSpecific = typeSpecific;
			m_firstRun = true;
			pausedState = pause;
		}
		
		public virtual void setPause(bool pause)
		{
			pausedState = pause;
		}
		
		
		//-----------------------------------------
		public override void  run()
		{
			// Paused runs skip the time update too, so the first run after resuming gets elapsed
			// time spanning the pause, e.g. 1000 to 3000 ms gives 2000.
			if (!pausedState)
			{
				long nowTime = javaNet.lang.System.currentTimeMillis();
				
				switch (currentType)
				{
					case PERIODIC_TASK: 
						try
						{
							System.Object obj = typeSpecific[0];
							System.Object[] userdata = (System.Object[]) typeSpecific[3];
							if (obj is Component)
								((Component) obj).executeTimer(userdata);
							if (obj is PanelController)
								((PanelController) obj).executeTimer(userdata);
							int taskType = ((Integer) typeSpecific[1]).intValue();
							
							if (taskType == ONE_TIME_TASK)
							{
								int key = ((Integer) typeSpecific[2]).intValue();
								UITimerThread.cancelTask(key);
							}
							
						}
						catch (System.Exception)
						{
						}
						break;
					
					case TYPE_ANIMATION: 
						try
						{
							Component comp = (Component) typeSpecific[1];
							Component exclusiveComp = SkinManager.inst().getExclusiveAnimComp();
							// While SkinManager has an exclusive animation component, only that
							// one advances.
							if (exclusiveComp == null || exclusiveComp == comp)
							{
								int animID = ((Integer) typeSpecific[0]).intValue();
								if (comp.prepareAnimationFrame(animID, m_firstRun ? -1L : nowTime - lastRuntIme))
								{
									//	animation was successful
									int[] animCoords = comp.getAnimationCoordinates(animID);
									// A first coordinate of -1 means nothing to redraw.
									if (animCoords[0] != - 1)
									{
										SkinManager.inst().redrawAnim(animCoords);
										SkinManager.inst().doExclusiveServicePaint();
									}
								}
							}
						}
						catch (System.Exception)
						{
						}
						break;
					
				}
				lastRuntIme = nowTime;
				m_firstRun = false;
			}
		}
	}
}
