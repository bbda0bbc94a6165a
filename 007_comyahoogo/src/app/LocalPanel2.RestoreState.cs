/*
 * Rebuilds this panel's state stack when a saved state identifier is restored, and holds a map
 * accessor, the widget id getter and static setup. restoreState builds identifiers from WIDGET_ID
 * and a state number and compares each with the incoming one. On a match it pushes that state's
 * ancestor states in a fixed order, then the requested state, and returns true; an unmatched
 * identifier returns false. Ancestor pushes pass flag 0, and only the final push passes 1, unless
 * noUpdate is set.
 */
using System;
using System.Runtime.CompilerServices;
using javaNet.lang;
using com.yahoo.go.app;
using com.yahoo.go.skinui;
using javax.microedition.lcdui;
using Math = System.Math;

namespace com.yahoo.go.app
{
	public partial class LocalPanel2 : com.yahoo.go.app.PanelController, com.yahoo.go.skinui.ILayoutListener, com.yahoo.go.app.ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		public override bool restoreState(object[] usi, object data, bool noUpdate)
		{
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 0, 0)))
		    {
		        // State 0 is the root, so it is pushed alone; every other branch pushes it first,
		        // beneath the requested state.
		        smPushState(usi, -1, data, noUpdate ? 0 : 1);
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 7, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 8, 0)))
		    {
		        // The data must be an object array whose third element is an Integer, or the casts
		        // throw before anything is pushed.
		        m_traffic_current_page = ((javaNet.lang.Integer)((object[])data)[2]).intValue();
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        // Here state 7 is pushed only for a logged-in user, while the state 9 branch
		        // pushes it unconditionally.
		        if (RallaLin.loggedIn())
		        {
		            smPushState(smCreateUSI(WIDGET_ID, 7, 0), -1, (object)null, 0);
		        }
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 9, 0)))
		    {
		        m_traffic_current_page = ((javaNet.lang.Integer)((object[])data)[2]).intValue();
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 7, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 18, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        if (RallaLin.loggedIn())
		        {
		            smPushState(smCreateUSI(WIDGET_ID, 7, 0), -1, (object)null, 0);
		        }
		        smPushState(smCreateUSI(WIDGET_ID, 8, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 1, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 10, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 7, 0), -1, (object)null, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 9, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 2, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        // Unlike most ancestor pushes, state 1 receives the caller's data rather than
		        // null, and state 2 does too in the two branches below.
		        smPushState(smCreateUSI(WIDGET_ID, 1, 0), -1, data, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 6, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 1, 0), -1, data, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 2, 0), -1, data, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 5, 0)))
		    {
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 1, 0), -1, data, 0);
		        smPushState(smCreateUSI(WIDGET_ID, 2, 0), -1, data, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 3, 0)) || smUsiEqual(usi, smCreateUSI(WIDGET_ID, 25, 0)) || smUsiEqual(usi, smCreateUSI(WIDGET_ID, 17, 0)))
		    {
		        // Only state 17 opens the search dialog; states 3 and 25 just get the root pushed
		        // beneath them.
		        if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, 17, 0)))
		        {
		            m_searchDlg = new com.yahoo.go.app.DialogBox((com.yahoo.go.skinui.ILayoutListener)this, com.yahoo.go.skinui.Str.t[329], new javax.microedition.lcdui.Command[]{id2cmd(13)}, 0);
		            // The id returned for the pushed dialog is kept in m_searchDlgId, and the
		            // popup mode records that a search dialog is showing.
		            m_searchDlgId = RallaLin.s_rallalin.pushComponent(m_searchDlg, 1);
		            m_popupMode = POPUP_SEARCHING;
		        }
		        smPushState(smCreateUSI(WIDGET_ID, 0, 0), -1, (object)null, 0);
		        smPushState(usi, -1, data, (noUpdate ? 0 : 1));
		        return true;
		    }
		    // Identifiers for other states or widgets push nothing and report false.
		    return false;
		}

		private object[] getCurrentMapCenterTiles()
		{
		    object[] result = null;
		    // Both the map and its gm must exist; otherwise the caller gets null rather than an
		    // exception.
		    if (m_map != null && m_map.gm != null)
		    {
		        result = m_map.gm.getCenterTiles();
		    }
		    return result;
		}

		public override string getWidgetId()
		{
		    return WIDGET_ID;
		}

		static LocalPanel2() {
			// The value is twice the height of font 2, so a font height of 12 gives 24.
			MAP_ROUTE_DIFF = (2 * com.yahoo.go.skinui.Fonts.getHeight(2));
			// m_popupMode is assigned in the static constructor, so it is static, shared across
			// instances, and starts at -1 until a popup sets it.
			m_popupMode = -1;
			s_loadingTitle = null;
			WP_LocalPanel_rules = "WP.LocalPanel.rules.txt";
		}
	}
}
