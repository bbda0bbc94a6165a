/*
 * Observer through which a line edit control reports text changes and hands key handling and
 * commands to another object.
 */
using System;
using javax.microedition.lcdui;

namespace com.yahoo.go.skinui
{
    public interface ILineEditControlObserver
    {
        void LEC_stringChanged(String str);

        bool LEC_handleKey(int key, int gameAction);

        Command[] LEC_getCommands();

        bool LEC_commandAction(Command cmd, Displayable disp);
    }
}
