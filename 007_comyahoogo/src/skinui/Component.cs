/*
 * Base class for skinned UI elements. It holds position, size, margins, a growable child array and
 * a weak parent link, and routes key, pointer, command and focus events. Key events go to a key
 * listener (presses only), then to the component's own on-handler, then one level up to the
 * parent's on-handler. Focus is tracked in the static s_currentFocus: setFocus unmarks the
 * previous holder and records the source, so releaseFocus can hand focus back to it. invalidate
 * walks parent links up to the root, which receives invalidateMe. Subclasses supply paint and the
 * call and delete key handlers, and may override the animation, command and sub-item hooks.
 */
using System;
using javax.microedition.lcdui;
using javax.microedition.io;
 
using com.yahoo.go.app;
using com.yahoo.go.util;

namespace com.yahoo.go.skinui{
public abstract class Component: ICommandListener, CommandListener{
   /// <summary>
   /// The one focus holder shared by all components; only setFocus and releaseFocus change it.
   /// </summary>
   public static Component s_currentFocus=null;
   /// <summary>
   /// Set by setFocus; releaseFocus gives focus back to this component and then clears the link.
   /// </summary>
   public Component m_focusSource=null;    // focus window
   public bool m_focused=false;
   public bool m_selected=false;
   /// <summary>
   /// Stays -1 until setActionId is called.
   /// </summary>
   private int m_actionId=-1;
   private static Object lock_obj = new Object();
    /// <summary>
    /// getInstanceID hands out ids from this counter under lock_obj, in the order of first calls to
    /// getInstanceID rather than construction order.
    /// </summary>
    private static int s_instancecounter =0;
	/// <summary>
	/// Starts true and is set by resize and invalidate; nothing in this class clears it.
	/// </summary>
	private bool m_invalidated =true;
	public Object m_UserData = null;

public int m_x;
public int m_origY;
public int m_y;
public int m_width;
public int m_height;
	protected internal int m_topMargin;
	protected internal int m_leftMargin;
	protected internal int m_rightMargin;       // right margin gets precedence over the width
	protected internal int m_bottomMargin;		// bottom margin gets precedence over the height
	/// <summary>
	/// A capacity array: only the first m_children_size slots are live children, and the array is
	/// null while there are none.
	/// </summary>
	protected internal Component[] m_children;
	protected internal int m_children_size;
	/// <summary>
	/// Receives commands and track-wheel clicks that this component passes on.
	/// </summary>
	protected internal ICommandListener m_forwardCommandListener = null;
	/// <summary>
	/// When non-null, getCommands returns this array; otherwise getCommands returns null.
	/// </summary>
	protected internal Command[] m_overridenCommands = null;
	
	internal const int MBOOSTER_MAX_INSTANCES =0;


	public const int FLAG_GROUP_START = 0x00000001;
	public const int FLAG_GROUP_END   = 0x00000002;
	// FTIControl flag and alignment under the names some callers give them on Component
	public const int FLAG_IS_COMMAND = FTIControl.ENABLE_SELECT;
	public const int ALIGN_CENTER = 3;
		
	// parent Component
	protected internal RallaLinWeakReference m_parentComponent;

	public bool m_LongWheelClick = false;
	
	private int m_instanceid = -1;
	  protected internal IKeyListener m_keyListener = null;
    
    	public const int GROW_NONE = 0;
	public const int GROW_FULL = 1;
	public const int GROW_AUTO = -1;

	public const int GROWMODE_COMPONENT = 1;
	public const int GROWMODE_SPACING = 2;
	

	private int m_growthY = GROW_NONE;
	private int m_growMode = GROWMODE_COMPONENT;

	////////////////
	// LAYOUT Graphical properties
	public int m_backColor = -1;

	// attribute for free use
	private Object m_attribute;

	// focus properties
    // child receives focus after 'parent' gets focused
	private bool m_nextChildReceivesDefaultFocus = false;
			
	////////////////
	// Abstract method
	public abstract void paint(Graphics g);


	////////////////
	// Event handling method


	public abstract bool handleCallKey();		// confirmation key pressed
	
	public abstract void  handleDeleteKey();
	
	    public virtual bool handleTrackWheelClick() {
	       // The listener must not be this component itself, otherwise a component listening to
	       // itself would recurse without end.
	       return (m_forwardCommandListener != null && (m_forwardCommandListener != this) && m_forwardCommandListener.handleTrackWheelClick());
	    }

	// return 'true' if the canvas needs to be repainted
	public virtual bool paintAnim(int id, Graphics g) {
		return false;
	}

	////////////////
	// Attributes
	public virtual void  resize(int x, int y, int width, int height)
	{
		m_x = x;
		m_y = y;
		// m_origY holds the y last given to resize or setPosition.
		m_origY = m_y;
		m_width = width;
		m_height = height;
		
		// Only this component is marked; unlike invalidate, no parent is notified.
		m_invalidated = true;
	}
	
	
	public virtual void  setMargins(int left, int right, int top, int bottom){
			// Negative arguments leave that margin unchanged, so a caller can pass -1 for the
			// margins it does not want to set.
			if(left>=0) m_leftMargin = left;
			if(right>=0) m_rightMargin = right;
			if(top>=0) m_topMargin = top;
			if(bottom>=0) m_bottomMargin = bottom;
	}

	public virtual void  setPosition(int x, int y)
	{
		m_x = x;
		m_y = y;
		m_origY = m_y;
	}
	

	public virtual bool  keyPressed(int keyCode, int gameAction)
	{
        // Only keyPressed consults the key listener; a listener returning true stops all further
        // handling.
        if(m_keyListener != null && m_keyListener.onKeyPressEvent(keyCode, gameAction))
            return true;
        bool hasIt  = onKeyPressed(keyCode, gameAction);
        if(!hasIt)
        {
            // Bubbling goes one level only: the parent's onKeyPressed is called directly, not its
            // keyPressed, so the parent's listener and grandparents are never tried.
            Component parent = getParent();
            if(parent != null)
                return parent.onKeyPressed(keyCode, gameAction);
        } 
        return hasIt;
    }
	    
	public virtual bool  keyRepeated(int keyCode, int gameAction)
	{
		bool hasIt =  onKeyRepeated(keyCode, gameAction);
        if(!hasIt)
        {
            Component parent = getParent();
            if(parent != null)
                return parent.onKeyRepeated(keyCode, gameAction);
        } 
        return hasIt;
    }
	
	public virtual bool  keyReleased(int keyCode, int gameAction)
	{
		bool hasIt =  onKeyReleased(keyCode, gameAction);
        if(!hasIt)
        {
            Component parent = getParent();
            if(parent != null)
                return parent.onKeyReleased(keyCode, gameAction);
        } 
        return hasIt;
    }

	public virtual bool  onKeyPressed(int keyCode, int gameAction)
	{
		// do nothing by default
		return false;
	}

	public virtual bool  onKeyRepeated(int keyCode, int gameAction)
	{
		// do nothing by default

		return false;
	}

	public virtual bool  onKeyReleased(int keyCode, int gameAction)
	{
		// do nothing by default

		return false;
	}
	
    public virtual bool  pointerPressed(int x, int y)
	{
		// Pointer events are not passed on to the parent when unhandled.
		return onPointerPressed(x, y);
	}
	
	public virtual bool  pointerReleased(int x, int y)
	{
		return onPointerReleased(x, y);
	}

	public virtual bool  pointerDragged(int x, int y)
	{
		return onPointerDragged(x, y);
	}
	
	
	public virtual bool  onPointerPressed(int x, int y)
	{
		return false;
	}

	public virtual bool  onPointerDragged(int x, int y)
	{
		return false;
	}

	public virtual bool  onPointerReleased(int x, int y)
	{
		return false;
	}

	
	public virtual void  setParent(Component parent)
	{
		// The parent is held through a weak reference, and getParent casts whatever get() returns.
		m_parentComponent = new RallaLinWeakReference(parent);
	}
	
	public virtual int  addChild(Component component)
	{
		if (m_children == null)
		{
			// The first allocation gives 32 slots to a Layout and 3 to any other component.
			if (this is Layout)
				m_children = new Component[32];
			else
				m_children = new Component[3];
			
			m_children_size = 0;
		}
		else if (m_children_size >= m_children.Length)
		{
			// Capacity doubles when full, e.g. 3 children in a 3-slot array grow it to 6; the 8
			// covers a zero-length array.
			int newSize = m_children_size * 2;
			if (newSize == 0) newSize = 8;
			
			System.Object[] tempComponent = m_children;
			
			m_children = new Component[newSize];
			System.Array.Copy((System.Array) tempComponent, 0, (System.Array) m_children, 0, m_children_size);
		}

		m_children[m_children_size] = component;
		return m_children_size++;
	}
	
	public virtual void  trimChildArray()
	{
		if (m_children == null)
			return;
		
		// Shrinks only when at least 4 slots are unused: 5 children in 8 slots are kept as is, 4
		// in 8 become an exact array of 4, and 0 children drop the array.
		if (m_children_size + 4 <= m_children.Length)
		{
			if (m_children_size == 0)
			{
				m_children = null;
			}
			else
			{
				System.Object[] temp = m_children;
				
				m_children = new Component[m_children_size];
				System.Array.Copy((System.Array) temp, 0, (System.Array) m_children, 0, m_children_size);
			}
		}
	}
	
	public virtual int  getPreferredHeight()
	{
		return 0;
	}
	
	public virtual int  getPreferredWidth()
	{
		return 0;
	}
	
	
	public virtual int  size()
	{
		if (m_children != null)
			return m_children_size;
		
		return 0;
	}
	
	public virtual Component elementAt(int i)
	{
		if (m_children != null && i >= 0 && i < m_children_size){
			return m_children[i];
		}
		return null;
	}
	public virtual void setText(String sText) { }
	public virtual String getText() { return ""; }

	public virtual int indexOfChild(Component component)
	{
		if (m_children == null)
			return -1;
		
		for (int i = 0; i < m_children_size; i++)
		{
			if (m_children[i] == component)
				return i;
		}
		return -1;
	}

	public virtual void  insertChildAt(Component comp, int idx)
	{
		// An idx equal to the child count is allowed and appends.
		if (idx < 0 || idx > m_children_size)
			throw new System.IndexOutOfRangeException();       
		
		if (m_children == null)
		{
			addChild(comp);
			return;
		}
		
		// The new array is one longer than the capacity, not the count, so every insert grows
		// storage. For example, capacity 3 holding children A and B, inserting C at 1 gives [A, C,
		// B, null].
		Component[] newArray = new Component[m_children.Length + 1];
		System.Array.Copy((System.Array) m_children, 0, (System.Array) newArray, 0, idx);
		Array.Copy((System.Array) m_children, idx, (System.Array) newArray, idx + 1, m_children.Length - idx);
		
		newArray[idx] = comp;
		
		m_children = newArray;
		m_children_size++;
	}
	
	public virtual bool  removeChild(Component component)
	{
		if (m_children != null)
		{
			int pos = indexOfChild(component);
			if (pos != - 1)
			{
				removeChildAt(pos);
				return true;
			}
		}
		
		return false;
	}
	
	public virtual void  removeChildAt(int idx)
	{
		if (idx < 0 || idx > m_children_size)
			throw new System.IndexOutOfRangeException();

        // The count is decremented before the copy length is taken, so removing index 1 from 4
        // children moves the old entries at 2 and 3 down to 1 and 2.
        System.Array.Copy((System.Array) m_children, idx + 1, (System.Array) m_children, idx, (--m_children_size) - idx);
    }

    public virtual void removeAllElements()
    {
        if (m_children != null)
        {
            // The next addChild allocates a fresh array at the initial capacity.
            m_children_size = 0;
            m_children = null;
        }
    }

    public virtual void  focused(Component source)
    {}

    public virtual void  setFocus(Component source)
    {
        // The old holder is unmarked and told focusLost(this) before this component is marked
        // focused.
        if (s_currentFocus != null && s_currentFocus != this)
        {
            s_currentFocus.m_focused = false;
            s_currentFocus.focusLost(this);
            // focusLost may itself move focus back to this component; in that case the selection
            // clearing and layout reset are skipped.
            if (s_currentFocus != this)            // if we are in focusLost and newFocus==self
            {
                // remove selected state if focus lost
                s_currentFocus.m_selected = false;

                // check if focus is lost from LayoutGroup
                Component parentComp = getParent();
                Component parentComp2 = null;
                if (s_currentFocus.m_parentComponent != null)
                    parentComp2 = (Component) s_currentFocus.m_parentComponent.get();
                // When the old focus sat in a Layout other than this component's parent, that
                // Layout's m_current is reset to -1.
                if (parentComp != null && parentComp2 != parentComp && parentComp2 != this && parentComp2 is Layout)
                    ((Layout)parentComp2).m_current = -1;
            }
            s_currentFocus = null;
        }
        
        m_focused = true;
        m_focusSource = source;
        
        // s_currentFocus was cleared above unless it already was this component, so edit-mode
        // sync, command focus and the focused callback run only on a real change of focus.
        if (s_currentFocus != this)
        {
            s_currentFocus = this;
            // WMUtils is told whether a LineEditControl holds focus and, if so, is given its
            // current text.
            bool bEditMode = (s_currentFocus is LineEditControl);
            WMUtils.SetCurrentFocusEdit(bEditMode);
            if(bEditMode)
            	WMUtils.SetCurrentEditText(s_currentFocus.getText());
			SkinManager.inst().setCommandFocus(this);
            focused(source);
        }
    }

    public virtual void  releaseFocus()
    {
        m_focused = false;
        // focusLost gets the component focus returns to, which may be null.
        focusLost(m_focusSource);  // focus is lost

        // With no source, s_currentFocus keeps pointing at this component even though m_focused is
        // now false.
        if (m_focusSource != null)
        {
            m_focusSource.m_focused = true;
            s_currentFocus = m_focusSource;
            // sync key controller
			SkinManager.inst().setCommandFocus(m_focusSource);
	    
            Component newFocus = m_focusSource;
            // The link is cleared before focusReturned, so the callback sees this component no
            // longer tied to a source.
            m_focusSource = null;
            newFocus.focusReturned(this);  // focus is returned to field
        }
    }

    // lose focus
    public virtual void  focusLost(Component newFocus) {}

    // focus return
    public virtual void  focusReturned(Component from) {}

	public virtual Command[] getCommands()
	{
		if (m_overridenCommands != null)
				return m_overridenCommands;
		return null;
	}

	public virtual Command getCommand(String label)
	{
			// Going through getCommands lets subclass overrides be searched; labels must match
			// exactly, and the first match wins.
			Command[] commands = getCommands();
			
			if (commands == null) return null;
			
			for(int i=0; i<commands.Length; i++)
			{
					if(commands[i].getLabel().Equals(label))
							return commands[i];
			}
			return null;
	}

	public virtual void assignCmdShortCut(String label, int keycode)
	{
			Command cmd = getCommand(label);
			if (cmd == null) return;
			// Only a CommandEx carries a shortcut; an unknown label or a plain Command is ignored
			// silently.
			if (!(cmd is CommandEx)) return;

			((CommandEx)cmd).m_shortCut = keycode;
    }

	public virtual void  commandAction(Command cmd, Displayable disp)
	{
		if(m_forwardCommandListener != null)
		    m_forwardCommandListener.commandAction(cmd, disp);
	}
	
	public virtual bool  isSelected()
	{
		return m_selected;
	}

	public virtual void  selected()
	{
		m_selected = true;
	}

	public virtual void  unselected()
	{
		m_selected = false;
	}
    
    // Called to check if the area visible to the component provides enough space
    // for the sit-entry to be properly navigated.  (Specifically used with on screen
    // VirtualKeyboard)
    // Parameters:
    //    vispix: the number of pixels visible to component
    //    sitentry: int array in form (start,end)
    // Return: true if enough space available, false if not
	public virtual bool enoughVisibleForSelection(int vispix, int[] sitentry)
	{
        // For example, sitentry {10, 40} has size 30 and fits when vispix is at least 30;
        // otherwise a parent of height 25 still gives true for vispix 24.
        int sit_size = sitentry[1]-sitentry[0];

        if(sit_size <= vispix)
            return true;
        
        Component parent = getParent();
        if(parent != null)
        {
    	    if(parent.m_height-1 <= vispix)
    	        return true;
        }
        return false;
    }
	public virtual bool  isSelectable()
	{
		return true;
	}
	
	public virtual bool  isFocusable()
	{
		return false;
	}
	
	public virtual Component getParent()
	{
		if (m_parentComponent != null)
			return (Component) m_parentComponent.get();
		
		return null;
	}

	public virtual void  paintSelectionFrame(Graphics g)
	{
		if (m_selected)
		{
		    // The frame is drawn in local coordinates, from (0,0) across the component's width and
		    // height.
		    SkinManager.drawBoxEx(g, 0, 0, m_width, m_height, 0x0457);
		}
	}

    public virtual Component setActionId(int actionId)
    {
        m_actionId = actionId;
        return this;
    }

    public virtual int getActionId()
    {
        return m_actionId;
    }

    public virtual Component setAttribute(Object val)
    {
        m_attribute = val;
        return this;
    }

    public virtual Object getAttribute()
    {
        return m_attribute;
    }

    public virtual void setNextChildReceivesDefaultFocus(bool nextChildReceivesDefaultFocus)
    {
        m_nextChildReceivesDefaultFocus = nextChildReceivesDefaultFocus;
    }

    internal virtual bool nextChildReceivesDefaultFocus()
    {
        return m_nextChildReceivesDefaultFocus;
    }

	public virtual void  setCommandListener(ICommandListener listener)
	{
		m_forwardCommandListener = listener;
	}
	
	public virtual void  setCommands(Command[] cmds)
	{
		m_overridenCommands = cmds;
	}

	public virtual void  freeResources()
	{}

	public virtual void  loadImage_func(ImageHolder loadImage)
	{
		// default: do nothing
	}

	public virtual int[] getAnimationCoordinates(int id)
	{
		// All -1 in the base; AdComponent returns {0, 0, display width, display height} instead.
		return new int[]{-1, -1, -1, -1};
	}

	public virtual bool prepareAnimationFrame(int id, long time_since_last_call)
	{
		// do nothing
		return true;
	}

	public virtual void executeTimer(Object[] userdata)
	{
		// do nothing
	}

	public virtual int getInstanceID()
	{
      // The first call takes the next counter value, and later calls return the same id; the -1
      // test runs outside the lock.
      if(m_instanceid == -1)
      {
          lock(lock_obj)
          {
              m_instanceid = s_instancecounter;
              s_instancecounter++;
          }
      }
      return m_instanceid;
	}

	public virtual Object[] getImages()
	{
		return null;
	}

	// UI tree invalidation
	public virtual void  invalidate()
	{
		// Every component on the path to the root is marked, and only the parentless root gets
		// invalidateMe.
		m_invalidated = true;

		Component parent = getParent();
		if (parent != null)
		{
			parent.invalidate();
		}
		else	// root
		{
			invalidateMe();
		}
	}
	
	public virtual void  invalidateMe()
	{}

	public virtual bool isInvalidated()
	{
		return m_invalidated;
	}

	public virtual int getGrowY()
	{
	   return m_growthY;
	}

    public virtual int getGrowMode()
    {
      return m_growMode;
    }

    public virtual void setGrowY(int growth, int growMode)
    {
      m_growthY = growth;
      m_growMode = growMode;
    }

    public virtual void setKeyListener(IKeyListener ikl) {
        m_keyListener = ikl;
    }

    public virtual IKeyListener getKeyListener() {
        return m_keyListener;
    }

    // return null if there are no selectable subitems
    // otherwise return a list of offsets, or if there is only subitem, return null
    // Format: subitem0_offset0, subitem0_offset1, subitem1_offset0, etc...
    public virtual Object[] getSelectableSubItems() {
        return null;
        
    }
    public virtual void selectSubItem(int index) {

    }

    // returns -1 if nothing is currently selected
    public virtual int getSelectedSubItemIndex() {
        return -1;

    }

    public virtual int getNumSubItems() {
        return 0;
    }

    // Determines which sub-item, if any, should be selected next
    // this method may assume that an activeSubItemSelection has been set
    // sub selections must exist for this method to be invoked
    //
    // Parameters:
    //    keyCode  - Key causing user's navigation request
    //    gameAction - if available, gameAction of user's navigation request
    //    subIndex - current sub index selection
    // Return:
    //    the subIndex selection desired or -1 if no sub selection (allow the parent
    //        to perform it's navigation)
    public virtual int getNextSubSelection(int subIndex, int keyCode, int gameAction) {
        // -1 means no sub-selection, which leaves navigation to the parent.
        return -1;
    }
}
}
