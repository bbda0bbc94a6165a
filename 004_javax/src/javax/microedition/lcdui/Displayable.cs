/*
 * Screen contract: command management, a listener set by method or by property, a title query, and
 * Show and Hide.
 */
using System;
namespace javax.microedition.lcdui
{
    public interface Displayable
    {
		void addCommand(Command cmd);
		bool isShown();
		void removeCommand(Command cmd);
		void setCommandListener(CommandListener l);
		
		String getTitle();

        CommandListener CommandListener { set; }

        void Show();
        void Hide();
    }
}
