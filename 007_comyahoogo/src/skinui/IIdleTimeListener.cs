/*
 * Timing callbacks for idle, hibernation, wakeup and update phases, each given a long time value.
 */
using javax.microedition.lcdui;

namespace com.yahoo.go.skinui
{
    public interface IIdleTimeListener
    {
        bool onIdle(long time);
        void onHibernation(long time);
        void onWakeup(long time);
        bool onUpdate(long time);
    }
}
