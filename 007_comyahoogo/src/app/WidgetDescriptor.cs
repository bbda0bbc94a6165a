/*
 * Holds a widget's display data, bit flags and entry-point rows, where each row is an object array
 * indexed by the ENTRYPOINT_IDX constants. Any change to the flags is written to storage under a
 * key made from STORAGE_WIDGET_FLAGS plus widgetID. getEntryPointsAsVector filters the rows by
 * login state and flags, getEntryPoints copies that result into an array, and setEntryPoints
 * replaces the source rows.
 */
using System;

namespace com.yahoo.go.app
{
	/// <summary>
	/// <pre>
	/// WidgetID     : Unique ID
	/// Entry Point  : By textName  0) Text Name      String
	///						            1) Flags          int
	///						            2) USI            PanelUSI
	///						            3) Data           Object 
	/// Panel Data   : By textName  
	/// </pre>
	/// </summary>
	public class WidgetDescriptor
	{
		/// <summary>
		/// Prefix of the storage key; widgetID is appended so each widget keeps its own flag
		/// record.
		/// </summary>
		public const String STORAGE_WIDGET_FLAGS = "WD.widgetFlags";

		public const int ENTRYPOINT_IDX_TEXT = 0;
		public const int ENTRYPOINT_IDX_FLAGS = 1;
		public const int ENTRYPOINT_IDX_USI = 2;
		public const int ENTRYPOINT_IDX_DATA = 3;
		/// <summary>
		/// Length of one entry-point row; each index constant above must stay below it.
		/// </summary>
		public const int ENTRYPOINT_SIZE = 4;

		public String dispName;

		public String trackingID;
		
		public String widgetID;
		
		public int carouselPosition;

		private Object[] entryPoints;
	
		public String carouselIcons;
		
		public int flags;

		public const int FLAG_LOGGEDIN = 1;
		public const int FLAG_LOC_LEGAL = 1 << 1; // 2
		public const int FLAG_LOC_GPS_CELL_LEGAL = 1 << 2; // 4

		public WidgetDescriptor(String name, String trackingId,
								String id, Object[] eps,
								String icons, int carouselPosition,
								int flags)
		{
			dispName = name;
			trackingID = trackingId;
			widgetID = id;
			this.flags = flags;
			entryPoints = eps;
			carouselIcons = icons;
			this.carouselPosition = carouselPosition;
		}
		
		virtual public bool getFlag(int pFlagID)
		{
			// True if any bit of pFlagID is set, so a combined mask of 3 returns true when only
			// bit 1 is set.
			return ((flags & pFlagID) != 0);
		}
		
		virtual public void enableFlag(int pFlagID)
		{
			flags |= pFlagID;
			// Stores the whole flags value, not just the changed bit; e.g. flags 1 after enabling
			// 4 stores 5.
			com.yahoo.go.util.StorageManager.storeDataObject_NE(STORAGE_WIDGET_FLAGS + widgetID, new javaNet.lang.Integer(flags), 0);
		}

		virtual public void disableFlag(int pFlagID)
		{
			// Clears only the bits in pFlagID; e.g. flags 5 after disabling 1 leaves 4.
			flags &= ~pFlagID;
			com.yahoo.go.util.StorageManager.storeDataObject_NE(STORAGE_WIDGET_FLAGS + widgetID, new javaNet.lang.Integer(flags), 0);
		}

		virtual public javaNet.util.Vector getEntryPointsAsVector()
		{
			// The extra slot leaves room for the menu row that may be appended below.
			javaNet.util.Vector vecFlagedEntryPoints = new javaNet.util.Vector(entryPoints.Length + 1);
			// When logged out and the widget needs login, a single login row replaces all of the
			// widget's own rows.
			if (!com.yahoo.go.app.RallaLin.loggedIn() && getFlag(WidgetDescriptor.FLAG_LOGGEDIN))
			{
				//Add login entry point
				vecFlagedEntryPoints.addElement(new System.Object[]{com.yahoo.go.skinui.Str.t[30], new javaNet.lang.Integer(1), PanelController.smCreateUSI("rallalin-yahoo", 220, 0), null});
			}
			else if (com.yahoo.go.app.RallaLin.loggedIn())
			{
				for (int i = 0; i < entryPoints.Length; i++)
				{
					System.Object[] entryP = (System.Object[]) entryPoints[i];
					// Each row must hold an Integer at the flags index, or this cast throws.
					int flag = ((javaNet.lang.Integer) entryP[WidgetDescriptor.ENTRYPOINT_IDX_FLAGS]).intValue();
					//If entry point flag for login required not selected
					if ((flag & WidgetDescriptor.FLAG_LOGGEDIN) == 0)
						vecFlagedEntryPoints.addElement(entryP);
					
				}
			}
			else
			{
				for (int i = 0; i < entryPoints.Length; i++)
				{
					vecFlagedEntryPoints.addElement(entryPoints[i]);
				}
			}
			// This row is appended after whichever login branch ran.
			if (com.yahoo.go.util.PhoneConstants.BBMenuStyle)
			{
				vecFlagedEntryPoints.addElement(new System.Object[]{com.yahoo.go.skinui.Str.t[17], new javaNet.lang.Integer(4), PanelController.smCreateUSI("rallalin-yahoo", 1, 0), null});
			}
			return vecFlagedEntryPoints;
		}

		virtual public Object[] getEntryPoints()
		{
			javaNet.util.Vector vecFlagedEntryPoints = this.getEntryPointsAsVector();
			System.Object[] arEntryPointArray = new System.Object[vecFlagedEntryPoints.size()];
			vecFlagedEntryPoints.CopyTo(arEntryPointArray);
			return arEntryPointArray;
		}

		virtual public void  setEntryPoints(System.Object[] entryPoints)
		{
			this.entryPoints = entryPoints;
		}
	}
}
