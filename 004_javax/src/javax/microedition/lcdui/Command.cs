/*
 * Holds a command's label, type and priority, set in the constructor and read back through
 * getters. The four-argument constructor forwards label, type and priority to the three-argument
 * one.
 */
namespace javax.microedition.lcdui
{
	public class Command
	{
		/// <summary>
		/// Command types are plain ints from 0 to 7; getCommandType returns whatever int the
		/// constructor received, unchecked.
		/// </summary>
		public const int BACK = 0;
		public const int CANCEL = 1;
		public const int EXIT = 2;
		public const int HELP = 3;
		public const int ITEM = 4;
		public const int OK = 5;
		public const int SCREEN = 6;
		public const int STOP = 7;
		// The centre soft key's command: the same type as OK, which a screen puts on that key.
		public const int CENTER_OK = OK;
        private string _label;
        private int _commandType = -1;
        private int _priority = -1;

		public Command(string label, int commandType, int priority)
		{
			_label = label;
			_commandType = commandType;
			_priority = priority;
		}

        public Command(string label, string longLabel, int commandType, int priority)
            : this(label, commandType, priority)
        {
        }

        public int getCommandType()
        {
            return _commandType;
        }

        public string getLabel()
        {
            return _label;
        }

		public int getPriority()
        {
            return _priority;
		}
		
	}
}
