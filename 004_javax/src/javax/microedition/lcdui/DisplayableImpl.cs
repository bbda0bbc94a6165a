/*
 * Base displayable that keeps a title, a command listener, a list of commands and a shown flag.
 * Show and Hide only flip the flag; Hide also asks the display to hide its text box.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;

using javax.microedition.io;
using JavaXNet10.ConvertUtils;


namespace javax.microedition.lcdui
{
    public class DisplayableImpl : Displayable
    {
        protected CommandListener _listener;
        protected String _title;

        private bool _bShown = false;

        protected System.Collections.ArrayList _arCommands = new System.Collections.ArrayList();

        public DisplayableImpl() { }

        public DisplayableImpl(String title)
        {
            _title = title;
        }

        /// <summary>
        /// Write-only property that forwards to setCommandListener, so subclass overrides apply.
        /// </summary>
        public CommandListener CommandListener
        {
            set 
            {
                setCommandListener(value);
            }
        }

        public virtual void addCommand(Command cmd) 
        {
            // Duplicates are kept; removeCommand removes one occurrence and does nothing for a
            // command not in the list.
            _arCommands.Add(cmd);
        }

        public virtual bool isShown()
        {
            return _bShown;
        }

        public virtual void removeCommand(Command cmd)
        {
            _arCommands.Remove(cmd);
        }

        public virtual void setCommandListener(CommandListener l)
        {
            this._listener = l;
        }

        public virtual void Show()
        {
            _bShown = true;
        }

        public virtual void Hide()
        {
            // Runs on every Hide, including Alert's, before the flag is cleared.
            Display.getDisplay(null).ShowTextBox(false);
            _bShown = false;
        }

        public virtual String getTitle()
        {
            return _title;
        }

        public System.Collections.ArrayList getCommands()
        {
            // Returns the live list, not a copy, so changes made by the caller show up here.
            return _arCommands;
        }
    }
}
