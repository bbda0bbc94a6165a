/*
 * Ticket describes one request job. It carries an id built from a state ID and a rolling counter,
 * a bit mask of flags, and the manager, job ID and parameters. It also holds an optional tree of
 * child tickets, result fields, and a listener wrapped in RallaLinWeakReference. The static
 * getTicket overloads create tickets and share the s_guid counter under a lock on the Ticket type.
 * Flag helpers read or set bits, setFlag and removeDescendant walk the child tree, and
 * getShallowCopy clones a ticket's job data without its result fields.
 */
using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.util;

	public class Ticket
	{
		public const int CACHED = 1 << 0;
		public const int NETWORK = 1 << 1;
		public const int BOTH = CACHED | NETWORK;
		public const int OFFLINE = 1 << 2;
		public const int HAS_BEEN_RETURNED = 1 << 3;
		public const int HAS_BEEN_CANCELED = 1 << 4;
		/// <summary>
		/// 3 &lt;&lt; 4 sets bit 4, which is HAS_BEEN_CANCELED, and also bit 5, so isCanceled is
		/// true for a system-canceled ticket too.
		/// </summary>
		public static readonly int HAS_BEEN_SYSTEM_CANCELED = 3 << 4;
		public const int JOB_TYPE_LOGIN = 1 << 6;
		public const int JOB_TYPE_ICONS = 1 << 7;
		public const int JOB_TYPE_GROUP_SEQUENCE = 1 << 8;
		public const int JOB_TYPE_GROUP_PARALLEL = 1 << 9;
		public const int USE_LEGACY_API = 1 << 10;
        public const int NO_PIGGY_BACK = 1 << 11;
        public const int LOGGED_IN = 1 << 12;
        public const int RALLALIN_INITIALIZED = 1 << 13;
        public const int RTC_LOGIN_STATUS_CHANGED = 1 << 14;
		public const int USE_SECURE_CONNECTION = 1 << 11;
		// WorkerThread's names for the flags above, and its own flags
		public const int LEGACY_PROCESS = USE_LEGACY_API;
		public const int DONT_ADD_PERIODIC_REQUESTS = NO_PIGGY_BACK;
		public const int GROUP_OWN_CHILDREN = JOB_TYPE_GROUP_SEQUENCE;
		public const int IS_CANCELED = HAS_BEEN_CANCELED;
		public const int CALLED = HAS_BEEN_RETURNED;
		public const int SENT = 1 << 15;
		// a foreground job without it cancels the queued ones; the icon job (IconManager) carries
		// it, so the images a screen asks for leave that screen's own request alone
		public const int RESET_QUEUE_AND_CANCEL = JOB_TYPE_ICONS;
		// a job handled on its own at once (legacy request); cleared, it joins a multi-service
		// envelope (AdManager calls this flag TICKET_FLAG_SYNCH)
		public const int TICKET_FLAG_START_IMMEDIATELY = USE_LEGACY_API;
		// the search code's "no error message" flag: no ticket of this version carries one
		public const int TF_NO_ERRORMSG = 0;
		// result status (resultStatus) as the AbstractManager.TICKET_RC_* codes; 7 sends the user
		// to the login (WorkerThread.TicketReturn)
		public const int DONE = AbstractManager.TICKET_RC_SUCCESS;
		public const int CANCELED = AbstractManager.TICKET_RC_CANCELED;
		public const int SERVER_FAILURE = AbstractManager.TICKET_RC_SERVER_ERROR;
		public const int CERTIFICATE_ERROR = 5;
		public const int SERVER_FAILURE_NEED_LOGIN = 7;
		public const int NETWORK_FAILURE = AbstractManager.TICKET_RC_NETWORK_PROBLEM;
		public const int SERVER_BUSY = AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY;
		public const int USAGE_ERROR = AbstractManager.TICKET_RC_SERVER_ERROR_USAGE;
		public const int SERVICE_UNDER_EMERGENCY = AbstractManager.TICKET_RC_SERVER_ERROR_SERVICE_DISABLED;
		public const int ANTIPHISHING_FAIL = 22;
		public const int ANTIPHISHING_OFF = 23;
		public const int MULTIPLE_LOG_IN = 24;
		internal const int MBOOSTER_MAX_INSTANCES = 10;
		/// <summary>
		/// Rolling counter for the low 16 bits of each id; it is only read and changed inside lock
		/// (typeof(Ticket)).
		/// </summary>
		private static int s_guid = 0;

		public int id;
		public volatile int flags;
		public AbstractManager manager;
		public int jobID;
		public Object[] jobParams;
		public Object userdata;
		public Ticket[] childs;
		/// <summary>
		/// Starts at -1, a value outside every status code above.
		/// </summary>
		public int resultStatus = -1;
		public String errorMessage;
		public RallaLinWeakReference listener;
		public int usageErrorID;
		public String usageErrorMsg;

		private Ticket(int id, int flags, ITicketListener listener)
		{
			this.id = id;
			// USE_LEGACY_API is always ORed in, so even flags 0 gives a ticket with that bit set.
			this.flags = USE_LEGACY_API | flags;
			// A null listener leaves the field null rather than wrapping null.
			this.listener = (null == listener) ? null : new RallaLinWeakReference(listener);
		}

		/// <summary>
		/// True if this ticket or any direct child has the bit; grandchildren are not examined.
		/// </summary>
		public virtual bool useSecureConnection()
		{
			bool useSecureConnection = ((flags & USE_SECURE_CONNECTION) == USE_SECURE_CONNECTION);
			if (!useSecureConnection && null != childs)
			{
				int i = childs.Length;
				while (0 < i--)
				{
					if (((childs[i].flags & USE_SECURE_CONNECTION) == USE_SECURE_CONNECTION))
					{
						useSecureConnection = true;
						break;
					}
				}
			}
			return useSecureConnection;
		}

		public virtual bool isOffline()
		{
			return ((flags & OFFLINE) == OFFLINE);
		}

		/// <summary>
		/// Copies id, flags, job fields and the same childs array reference. resultStatus,
		/// errorMessage and the usage error fields are not copied, so the copy's resultStatus is
		/// -1. The listener is re-wrapped only if get() still returns it.
		/// </summary>
		public virtual Ticket getShallowCopy()
		{
			ITicketListener listener = null;
			if (null != this.listener)
			{
				listener = (ITicketListener) this.listener.get();
			}

			Ticket copy = new Ticket(id, 0, null);
			copy.flags = this.flags;
			copy.jobParams = this.jobParams;
			copy.jobID = this.jobID;
			copy.manager = this.manager;
			copy.userdata = this.userdata;
			copy.childs = this.childs;
			if (null != listener)
			{
				copy.setTicketListener(listener);
			}

			return copy;
		}

		public virtual bool isCanceled()
		{
			return ((flags & HAS_BEEN_CANCELED) == HAS_BEEN_CANCELED);
		}

		public virtual void setTicketListener(ITicketListener listener)
		{
			this.listener = new RallaLinWeakReference(listener);
		}

		public override String ToString()
		{
			return base.ToString();
		}

		public static int getTicketStateID(Ticket ticket)
		{
			// Undoes the packing in getTicket: HAS_BEEN_CANCELED is 16, so the shift drops the
			// counter bits. For id 196650, 196650 >> 16 = 3.
			return (ticket.id >> HAS_BEEN_CANCELED);
		}

		public static Ticket getTicket(int stateID)
		{
			// The inner overload locks the same type object again on the same thread, which
			// Monitor allows.
			lock (typeof(Ticket))
			{
				return getTicket(stateID, 0, null);
			}
		}

		public static Ticket getTicket(int stateID, int flags)
		{
			lock (typeof(Ticket))
			{
				return getTicket(stateID, flags, null);
			}
		}

		public static Ticket getTicket(int stateID, int flags, ITicketListener listener)
		{
			lock (typeof(Ticket))
			{
				// The counter runs 1 to 0xFFFF and then wraps to 0, so it always fits the low 16
				// bits; ids repeat for the same stateID after 65536 tickets.
				if (s_guid < 0xFFFF)
				{
					++s_guid;
				}
				else
				{
					s_guid = 0;
				}

				// Example: stateID 3 with the counter moving from 41 to 42 gives (3 << 16) | 42 =
				// 196650.
				return new Ticket((stateID << HAS_BEEN_CANCELED) | s_guid, flags, listener);
			}
		}

		public static Ticket getUserTicket(int stateID)
		{
			lock (typeof(Ticket))
			{
				return getUserTicket(stateID, null);
			}
		}

		/// <summary>
		/// Same as getTicket with no extra flags.
		/// </summary>
		public static Ticket getUserTicket(int stateID, ITicketListener listener)
		{
			lock (typeof(Ticket))
			{
				return getTicket(stateID, 0, listener);
			}
		}

		/// <summary>
		/// Bypasses the counter: id 0, with flags OFFLINE plus the USE_LEGACY_API the constructor
		/// adds.
		/// </summary>
		public static Ticket createOfflineTicket()
		{
			lock (typeof(Ticket))
			{
				return new Ticket(0, OFFLINE, null);
            }
		}

		/// <summary>
		/// With recursive true the bit is ORed into every ticket of the subtree; with false only
		/// this ticket changes.
		/// </summary>
		public virtual void setFlag(int flag, bool recursive)
		{
			this.flags |= flag;
            if (recursive && null != this.childs)
            {
                for (int i = this.childs.Length; 0 < i--; )
                {
                    this.childs[i].setFlag(flag, recursive);
                }
            }
		}

		/// <summary>
		/// Searches depth-first from the last child. The first matching reference found is removed
		/// from its parent's array and the search stops, so a ticket present twice loses only one
		/// occurrence.
		/// </summary>
		public virtual bool removeDescendant(Ticket job)
		{
			if (null != childs)
			{
				int i = childs.Length;
				while (0 < i--)
				{
					if (childs[i] == job)
					{
						// Builds an array one shorter: the elements before i, then those after i
						// shifted down one. With length 4 and i 1, index 0 is copied, then indexes
						// 2..3 go to 1..2.
						Ticket[] newChilds = new Ticket[childs.Length - 1];
						javaNet.lang.System.arraycopy(childs, 0, newChilds, 0, i);
						javaNet.lang.System.arraycopy(childs, i + 1, newChilds, i, childs.Length - i - 1);
						childs = newChilds;
						return true;
					}

					if (childs[i].removeDescendant(job))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
