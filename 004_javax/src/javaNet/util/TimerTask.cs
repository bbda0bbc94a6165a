/*
 * Abstract base for tasks run by Timer: subclasses supply run, and Timer fills in the owning
 * Timer, its WinTimerEx, the period and the periodic flag when scheduling. Canceling only sets a
 * flag, which Timer checks before each run and after it.
 */
namespace javaNet.util
{
    public abstract class TimerTask:IThreadRunnable
    {
        private bool _bCanceled = false;
        private bool _bIsPeriodic = false;
        /// <summary>
        /// -1 is the one-shot marker, the same value Timer.schedule uses.
        /// </summary>
        private long _period = -1;
        private WinTimerEx _winTimer;
        private Timer _timer;

        public abstract void run();

        public bool Canceled
        {
            get{return _bCanceled;}
            set{_bCanceled = value;}
        }
        public Timer Timer
        {
            get{return _timer;}
            set{_timer = value;}
        }
        public WinTimerEx WinTimer
        {
            set{_winTimer = value;}
        }
        
        public long Period
        {    
            get{return _period;}
            set{_period = value;}
        }
        
        public bool IsPeriodic
        {
            get{return _bIsPeriodic;}
            set{_bIsPeriodic = value;}
        }

        /// <summary>
        /// Always reports success; the timer itself is removed at its next tick.
        /// </summary>
        public virtual bool cancel()
        {
            _bCanceled = true;
            return true;
        }

    }

}
