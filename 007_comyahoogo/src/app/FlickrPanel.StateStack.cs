/*
 * Rebuilds, saves and moves through the Flickr panel's screen stack. restoreState matches a saved
 * screen identifier against known Flickr states and pushes it, usually on top of the home state
 * and sometimes an intermediate screen, so the stack beneath the restored screen is rebuilt.
 * persistState packs an image and texts into a template-specific array and saves it under the
 * current identifier through WidgetManager. updatePersistedStateAfterImageLoad redraws the grid
 * view for a set of states. The smPush, smReset and smReplace helpers wrap PanelController stack
 * calls with this widget's ID and sub-id 0.
 */
using System;
using com.yahoo.go.app;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{
	public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
	{
		/// <summary>
		/// Each branch compares usi with identifiers built from WIDGET_ID, so only this widget's
		/// states match; true means the stack was rebuilt.
		/// </summary>
		public override bool restoreState(object[] usi, object data, bool noUpdate)
		{
			if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 0, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_SETTINGS, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 12, 0)))
                {
				// Home, settings and state 12 are pushed alone, with no parent beneath them.
				PanelController.smPushState(usi, -1, data);
				return true;
			}
			else if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 3, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 35, 
				0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_MY_PHOTOS_ACTIVITY, 0)) || PanelController.smUsiEqual(usi, 
				PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_MY_PHOTOS_ACTIVITY, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_OTHERS_PHOTOS_ACTIVITY, 
				0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_MY_PHOTOS, 0)) || PanelController.smUsiEqual(usi, 
				PanelController.smCreateUSI(WIDGET_ID, 31, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_FAVORITE_PHOTOS, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 24, 0)))
                {
				// Home goes first with null data and flags 0, so the restored screen sits directly
				// above it.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				PanelController.smPushState(usi, -1, data);
				return true;
			}
			else if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 5, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_CONTACTS_NEWEST_PHOTOS, 0))
                    )
                {
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				PanelController.smPushState(usi, -1, data);
				return true;
			}
			else if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 7, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_INVITE_CONTACT_TYPE, 
				0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 6, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_CONTACTS_ALBUM_SEL, 0)))
                {
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				// Unlike the earlier branches, this push passes flags 9 explicitly through the
				// four-argument overload.
				PanelController.smPushState(usi, -1, data, 9);
				return true;
			}
			else if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_CONTACTS_ALBUM_SEL, 0)))
                {
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				// This screen's parent belongs to another widget, so the stack is home, then a
				// "rallalin-yahoo" screen, then the restored screen.
				PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 160, 0), -1, null, 0);
				PanelController.smPushState(usi, -1, data, 9);
				return true;
			}
			else if (PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 4, 0)) && data != null)
                {
				// Only state 4 with non-null data matches; with null data the later branches are
				// checked, and it ends in the final else, which returns false.
				if (data is object[])
                    {
					object[] datas = (object[])data;
					// Array data is first unpacked by restoreSavedStateData; any other non-null
					// type skips this but is still pushed.
					restoreSavedStateData(datas);
				}
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				// State 35 sits between home and state 4 and receives the same data object.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 35, 0), -1, data, 0);
				PanelController.smPushState(usi, -1, data, 9);
				return true;
			}
			else if ((PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, 28, 0)) || PanelController.smUsiEqual(usi, PanelController.smCreateUSI(WIDGET_ID, STATE_FULL_TEXT,
				0))) && data != null)
                {
				if (data is object[])
                    {
					object[] datas = (object[])data;
					restoreSavedStateData(datas);
				}
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, null, 0);
				// Here state 7 is the intermediate screen, again sharing the restored data.
				PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 7, 0), -1, data, 0);
				PanelController.smPushState(usi, -1, data, 9);
				return true;
			}
			else
                {
				// Unrecognised identifiers push nothing and return false.
				return false;
			}
		}

		/// <summary>
		/// TEMPLATE_B gives 6 slots (image at 1, bottom text at 4); TEMPLATE_A gives 8 slots (image
		/// at 2, top text at 3, bottom text at 7). Null texts become empty strings; other slots
		/// stay null.
		/// </summary>
		private void persistState(object data, string destinationText, string topText, string bubbleBottomText, Object bubbleImage, int template)
		{
			object[] datas = null;
			// Any template other than A or B returns before anything is saved.
			if (template == TEMPLATE_B)
            {
				datas = new object[6];
				datas[1] = bubbleImage;
				datas[4] = bubbleBottomText == null ? "" : bubbleBottomText;
			}
            else if (template == TEMPLATE_A)
            {
				datas = new object[8];
				datas[2] = bubbleImage;
				datas[3] = topText == null ? "" : topText;
				datas[7] = bubbleBottomText == null ? "" : bubbleBottomText;
			}
            else
                return;
			// Saved under smGetUSI's identifier, so this must run while the screen being persisted
			// is the current one.
			WidgetManager.getInstance().setPersistentState(WIDGET_ID, PanelController.smGetUSI(), data, datas);
		}

		public override void updatePersistedStateAfterImageLoad()
		{
			// Only the listed states trigger the redraw; every other state ignores image loads.
			if (m_currentState == 3 || m_currentState == 4 || m_currentState == EXT_STATE_MY_PHOTOS ||m_currentState == 5 || m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS || m_currentState == 6 || m_currentState == STATE_FAVORITE_PHOTOS || m_currentState == 24 || m_currentState == 31)
                {
				// Redraws from the current state's data, passing 0, false and false.
				createScreenGridView(getCurrentStateData(), 0, false, false);
			}
		}

		private void smPushFlickrState(int stateId, int transitionId, object stateObject)
		{
			PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, stateId, 0), transitionId, stateObject);
		}

		private void smPushFlickrState(int stateId, int transitionId, int flags, object stateObject)
		{
			PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, stateId, 0), transitionId, stateObject, flags);
		}

		private void smResetFlickrState(int stateID)
		{
			// The single-argument reset passes flags 1.
			smResetFlickrState(stateID, 1);
		}

		private void smResetFlickrState(int stateId, int flags)
		{
			// smResetState takes an array of identifiers, so the one identifier is wrapped in a
			// one-element array.
			object[][] usi = {PanelController.smCreateUSI(WIDGET_ID, stateId, 0)};
			PanelController.smResetState(usi, -1, null, flags);
		}

		private void smReplaceFlickrState(int stateId)
		{
			// The new state receives the current state's data, so its data carries across the
			// replacement; flags 1.
			PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, stateId, 0), -1, getCurrentStateData(), 1);
		}

		public override string getWidgetId()
		{
			return WIDGET_ID;
		}

		private void localDebugLog(string str)
		{
		}
	}
}
