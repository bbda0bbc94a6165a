/*
 * Adds delete, call and trackwheel-click key callbacks to the MIDP command listener.
 */
namespace com.yahoo.go.app
{
    public interface ICommandListener : javax.microedition.lcdui.CommandListener
    {
        void handleDeleteKey();

        bool handleCallKey();

        bool handleTrackWheelClick();
    }
}
