/*
 * Callback interface that receives a Command together with the Displayable it came from.
 */
namespace javax.microedition.lcdui
{
    public interface CommandListener
    {
        void commandAction(Command c, Displayable d);
	}
}
