/*
 * Drives scripted UI tests. getInstance creates a singleton and, when both the testcaseServer and
 * testClientId app properties are non-empty, schedules a timer event for it at 10-second
 * intervals. On each tick executeTimer returns while the worker is busy or a run or send is under
 * way; otherwise it starts WorkKeysThread. That thread parses the WBXML script held by
 * QaAutoManager, replays each step as simulated key presses or screen checks, and writes results
 * into QaAutoManager's serializer. When the script ends or throws, it starts SendResultsThread,
 * which calls QaAutoManager.done(), and the shared flags keep ticks from overlapping a run.
 */
using System;
using System.Windows.Forms;
using javax.microedition.lcdui;
using javaNet.lang;
using com.yahoo.go.j2me.wbxml;
using javaNet.io;
using com.yahoo.go.app.protocol;
namespace com.yahoo.go.app.qa{
	
	public class QaIdleListener:com.yahoo.go.skinui.Component, com.yahoo.go.skinui.ILayoutListener{
		/// <summary>
		/// getInstance(true) replaces this instance and, when both properties are set, schedules
		/// another timer task.
		/// </summary>
		private static QaIdleListener inst = null;
		private static com.yahoo.go.skinui.EventTask t;			
		public static string _dataHost = null;
		public static string _uniqueClientId = null;
		
		/// <summary>
		/// While this is true, waitForAWhile keeps sleeping.
		/// </summary>
		public bool loadingScreen;
		/// <summary>
		/// executeTimer sets workingIt before starting WorkKeysThread, and the thread clears it
		/// when it finishes; while it or readingIt, sendingIt or sendInProgress is true,
		/// executeTimer skips its tick.
		/// </summary>
		public bool workingIt = false;
		public bool readingIt = false;			
		public bool sendingIt = false;
		public bool sendInProgress = false;
		
		private QaIdleListener()
		{ 
		}
	
		public static QaIdleListener getInstance(bool forceReinitialization)
		{
			// Without both properties non-empty, the instance is still created, but this call
			// schedules nothing.
			if (inst == null || forceReinitialization) {
				_dataHost = com.yahoo.go.app.RallaLin.getRallaLinAppProperty("testcaseServer"); 
				_uniqueClientId = com.yahoo.go.app.RallaLin.getRallaLinAppProperty("testClientId");
				inst = new QaIdleListener();
				if (_dataHost != null && _dataHost.Length > 0 && _uniqueClientId != null && _uniqueClientId.Length > 0){
					int callbackId = 1;
					// executeTimer ignores its userdata argument, so these values are not read in
					// this class.
					object[] userData = (object[])(new object[]{inst,new Integer(1),new Integer(12121),(object[])(new object[]{})});
					t = new com.yahoo.go.skinui.EventTask(callbackId, userData, false);
					com.yahoo.go.skinui.UITimerThread.schedule(t, 10*1000, 10*1000);
				}
			}
			return inst;
		}
	
		/// <summary>
		/// Sleeps wait times 1500, so wait 1 gives a single 1500 pause; any exception is swallowed.
		/// </summary>
		public static void  reallyWaitForAWhile(int wait)
		{
			 
			try {
				for (int i = 0; i < wait; i++) {
					WMUtils.Sleep(1500);
				}
			}
			catch (System.Exception e) {
			}
		}
	
		/// <summary>
		/// Waits until the worker thread has no work and no loading screen is flagged. After any
		/// such wait it calls itself again without the initial sleep, so it returns only after a
		/// pass that found nothing to wait for.
		/// </summary>
		public static void  waitForAWhile(bool doInitialSleep)
		{ 
			try {
				if (doInitialSleep)
				{
					WMUtils.Sleep(350);
				}
				bool bReallyWaited = false;
	
				// Example: if the worker stays busy for about 2.5 seconds, this loop sleeps three
				// times and the recursive call then checks once more.
				while (com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking() || QaIdleListener.getInstance(false).loadingScreen) {
					bReallyWaited = true;
					WMUtils.Sleep(1000);
				}
				 
                if (bReallyWaited) {
                    waitForAWhile(false);
                }
			}
			catch (System.Exception e) {
			}
		 
		}
		
		/// <summary>
		/// Simulates a full key press by sending a press and then a release to SkinManager, after
		/// dropping QaAutoManager's cached captions. Returns false only if one of these calls
		/// throws.
		/// </summary>
		public static bool handleKey(int key)
		{
			try {
                QaAutoManager.getInstance()._captions = null;
                com.yahoo.go.skinui.SkinManager.inst().keyPressed(key);
                com.yahoo.go.skinui.SkinManager.inst().keyReleased(key);
				return true;
			}
			catch (System.Exception e) {
				return false;
			}				
		}
	
		/// <summary>
		/// With a caption in select, this presses key until the selected component's caption equals
		/// select, then presses -5 and waits. It returns false when a press fails or the selection
		/// comes back to a component already visited, so cycling over the same components ends the
		/// search. Without select, it presses key once and returns whether the press succeeded.
		/// </summary>
		public static bool sendKey(int key, string select)
		{			
			if (select != null && !(select == (""))) {
				//key for specific selected component
				string cap = QaAutoManager.getInstance().getSelectedObjCaption();
			    object o = QaAutoManager.getInstance().getSelectedObj();
				// Components seen during this search; the array grows by one after each press.
				object [] os = (object[])(new object[]{});
				while (!select.Equals(cap)) {
					if (handleKey(key)) {
						 waitForAWhile(false);
						bool passed = false;
						for (int i = 0; i < os.Length; i++) {
							if (o.Equals(os[i])) {
								return false;
							}
						}
						if (!passed) {
							object[] nos = new object[os.Length + 1];
							for (int i = 0; i < os.Length; i++) {
								nos[i] = os[i];
							}
							nos[os.Length] = o;
							os = nos;
						}
						else {
							return false;
						}
					}
					else {
						return false;
					}
	
					cap = QaAutoManager.getInstance().getSelectedObjCaption();
					o = QaAutoManager.getInstance().getSelectedObj();
				}
				handleKey(-5);
				waitForAWhile(true);
				return true;
			}
			else {
				//all other defined keys
				bool wasCarousel = false;
				if(CarouselPanel.getInstance().isActivePanel()){
					wasCarousel = true;
				}
				waitForAWhile(false);
				bool success = handleKey(key);
				if(wasCarousel){
					waitForAWhile(true);
				}
				// A further wait follows unless the selection is a LineEditControl.
				if(!(QaAutoManager.getInstance().getSelectedObj() is com.yahoo.go.skinui.LineEditControl)){
					waitForAWhile(true);
				}
	
				return success;
			}
			
		}			
	
		/// <summary>
		/// Backs out of the current screen. It returns at once on the carousel or at state 112 or
		/// 3, closes an active menu, and then presses -7 while the index 2 soft command has type 0,
		/// 1 or 7. Finally it presses down until the selection stops moving.
		/// </summary>
		public virtual void  cancelBack()
		{
			if (CarouselPanel.getInstance().isActivePanel()) {
				return;
			}
	
			int state = PanelController.smGetUSIStateId(PanelController.smGetUSI());
			if (state == 112 || state == 3) {
				return;
			}
			com.yahoo.go.skinui.Component c = com.yahoo.go.skinui.SkinManager.inst().getCommandBar();
			if (c is com.yahoo.go.skinui.SkinMenuBar && com.yahoo.go.skinui.SkinMenuBar.isMenuActive()) {
				handleKey(-7); //just closing the open context menu in case there is one
				waitForAWhile(false);
			}
	
			// The loop rereads s_softCommands after each press, because a press can change the
			// soft commands.
			javax.microedition.lcdui.Command [] softkeys = com.yahoo.go.skinui.SkinMenuBar.s_softCommands;
			// If the layout is still the same after a press, the press had no effect and the loop
			// ends; inside a LineEditControl this layout check is skipped.
			com.yahoo.go.skinui.Layout lastLayout = QaAutoManager.getInstance().lastLayout;
			for (; softkeys[2] != null; softkeys = com.yahoo.go.skinui.SkinMenuBar.s_softCommands) {
				if (softkeys[2].getCommandType() == 0 
                    || softkeys[2].getCommandType() == 1 
                    || softkeys[2].getCommandType() == 7) {
					handleKey(-7);
					waitForAWhile(false);
				}
				else {
					break;
				}
	
				if(!(QaAutoManager.getInstance().getSelectedObj() is com.yahoo.go.skinui.LineEditControl)){
					com.yahoo.go.skinui.Layout currentLayout = QaAutoManager.getInstance().lastLayout;
					if (currentLayout == lastLayout || CarouselPanel.getInstance().isActivePanel()) {
						break;
					}
					lastLayout = currentLayout;
				}
			}
	
			// When only the index 1 command is present and it has type 5, this presses -5 and
			// repeats the same back-out loop on the screen that follows.
			if (softkeys[0] == null && softkeys[2] == null && softkeys[1] != null && softkeys[1].getCommandType() == 5) {
				handleKey(-5);
				waitForAWhile(true);
				softkeys = com.yahoo.go.skinui.SkinMenuBar.s_softCommands;
				lastLayout = QaAutoManager.getInstance().lastLayout;
				for (; softkeys[2] != null; softkeys = com.yahoo.go.skinui.SkinMenuBar.s_softCommands) {
					if (softkeys[2].getCommandType() == 0 
                        || softkeys[2].getCommandType() == 1 
                        || softkeys[2].getCommandType() == 7) {
						handleKey(-7);
						waitForAWhile(false);
					}
					else {
						break;
					}
	
					if(!(QaAutoManager.getInstance().getSelectedObj() is com.yahoo.go.skinui.LineEditControl)){
						com.yahoo.go.skinui.Layout currentLayout = QaAutoManager.getInstance().lastLayout;
						if (currentLayout == lastLayout || CarouselPanel.getInstance().isActivePanel()) {
							break;
						}
						lastLayout = currentLayout;
					}
				}
			}
	
			if (CarouselPanel.getInstance().isActivePanel()) {
				return;
			}
	
			// Presses down until a press leaves the selection unchanged. pos starts null, so with a
			// null selection the body never runs.
			for (object cos = QaAutoManager.getInstance().getSelectedObj(), pos = null; pos != cos; pos = QaAutoManager.getInstance().getSelectedObj()) {
				
				cos = QaAutoManager.getInstance().getSelectedObj();
				handleKey(Canvas.DOWN);
				waitForAWhile(false);
				
			}
		}
	
		/// <summary>
		/// Presses right until the selected carousel widget has widgetId. Returns true without
		/// pressing when the carousel is not active.
		/// </summary>
		public virtual bool scrollToWidget(string widgetId)
		{
			bool bWorking = true;
			if (CarouselPanel.getInstance().isActivePanel()) {
				
				int idx = com.yahoo.go.skinui.NavigationBar3.getInstance().getSelectedIndex();
				if (idx != - 1) {
					WidgetDescriptor wd = WidgetManager.getInstance().getWidgetDescriptorByIndex(idx);
					string prevID = wd.widgetID;
					// prevID stays the first widget's ID. Reaching it again after a right press
					// means the carousel wrapped round without finding widgetId, and the method
					// returns false.
					while (!com.yahoo.go.util.Util.isEqual(wd.widgetID, widgetId)) {
	
						handleKey(Canvas.RIGHT);
						idx = com.yahoo.go.skinui.NavigationBar3.getInstance().getSelectedIndex();
						wd = WidgetManager.getInstance().getWidgetDescriptorByIndex(idx);
						if (com.yahoo.go.util.Util.isEqual(prevID, wd.widgetID)) {
	
							bWorking = false;
							break;
						}
					}
				}
				else {
					bWorking = false;
				}
			}
			return bWorking;
		}
	
		/// <summary>
		/// Flashes the backlight for 1000 ms on its own thread, so the caller does not wait for it.
		/// </summary>
		public static void addFlashingThread()
		{	 
			SupportClass.ThreadClass thread = new QaIdleListener.FlashThread("QA Flash thread");
			thread.Start();
		}
	
		/// <summary>
		/// SendResultsThread sets sendInProgress before calling done(), so executeTimer skips its
		/// ticks from the start of the send.
		/// </summary>
		public virtual void  addDoneThread()
		{
			SupportClass.ThreadClass thread = new QaIdleListener.SendResultsThread(this,"QA Sending Results");
			thread.Start();
		}
	
		/// <summary>
		/// val is the numeric key code. A non-number or a failed press records val with data type
		/// -1, which addResult leaves off the tag.
		/// </summary>
		private bool sendDefKeys(System.String val, WbxmlSerializer _s, System.String _keyStr, int _type)
		{
			bool bSuccess = true;		
			// a plain step is the code of the key to press, as QaAutoManager.recordKey writes it
			try {
				bSuccess = sendKey(Integer.parseInt(val.Trim()), null);
			}
			catch (System.Exception) {
				bSuccess = false;
			}
			if (!bSuccess) {
				addResult(val, -1, _keyStr);
			}
			return bSuccess;
		}
	
		
		//used for polling the app to see if it is idle
		public override void  executeTimer(object[] userdata)
		{
			// A tick does nothing while a run or send is active, while the worker has work, or
			// while _tid is set with _recording true.
			if (workingIt || readingIt || sendInProgress || sendingIt || com.yahoo.go.app.protocol.WorkerThread.hasWorkOrIsWorking() || (QaAutoManager.getInstance()._tid != null && QaAutoManager.getInstance()._recording)) {
				return ;
			}
	
			// With no _tid loaded, once the app has fully started (or the worker is initialised at
			// state 112), the tick only passes Ticket.getTicket(123) to QaAutoManager.addTicket
			// and returns.
			if (QaAutoManager.getInstance()._tid == null) {
				int state = PanelController.smGetUSIStateId(PanelController.smGetUSI());
				if ((com.yahoo.go.app.RallaLin.s_workerInitialized && state == 112) || com.yahoo.go.app.RallaLin.s_fullyStarted) {
					
					
					Ticket t = Ticket.getTicket(123);
					QaAutoManager.getInstance().addTicket(t);
					return ;
				}
			}
	
			SupportClass.ThreadClass thread = new QaIdleListener.WorkKeysThread(this,"QA Working Keys");
	
			// The flags are checked again just before starting. workingIt is set before Start, so
			// the next tick sees the run as busy.
			if (workingIt || readingIt || sendInProgress || (QaAutoManager.getInstance()._tid != null && QaAutoManager.getInstance()._recording)) {
				return ;
			}
	
			if (QaAutoManager.getInstance()._tid != null && !workingIt) {
				workingIt = true;
				thread.Start();
			}
			
		}
	
		/// <summary>
		/// Writes one result as tag 3 with attribute 2 set to keyStr and, unless dataType is -1,
		/// attribute 3 set to dataType. A nested tag 4 holds the value. These are the same codes
		/// WorkKeysThread reads its steps from.
		/// </summary>
		private void  addResult(System.String value_Renamed, int dataType, System.String keyStr)
		{
			WbxmlSerializer _s = QaAutoManager.getInstance()._s;
			_s.startTag(3);
			if (dataType != - 1) {
				_s.attribute(3, dataType);
			}
			_s.attribute(2, keyStr);									
			_s.startTag(4);		
			_s.text(value_Renamed);
			_s.endTag();
			_s.endTag();
		}
	
		/// <summary>
		/// Returning false leaves the call key unhandled by this component.
		/// </summary>
		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void  paint(javax.microedition.lcdui.Graphics g)
		{
		}
		
		public override void  handleDeleteKey()
		{
		}
		
		public virtual bool componentAction(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item)
		{
			return false;
		}
		
		public virtual void  selectionChanged(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item)
		{
		}
		
		public virtual void  selectionExceeds(com.yahoo.go.skinui.Layout layout, bool bTop)
		{
		}

		private class FlashThread : SupportClass.ThreadClass
		{
			internal FlashThread(string name) : base(name)
			{
			}

			public override void run()
			{
				try {
					com.yahoo.go.app.RallaLin.s_display.flashBacklight(1000);
				}
				catch (System.Exception e) {
				}
			}
		}

		private class SendResultsThread : SupportClass.ThreadClass
		{
			private QaIdleListener listener;

			internal SendResultsThread(QaIdleListener listener, string name) : base(name)
			{
				this.listener = listener;
			}

			/// <summary>
			/// Exceptions from done() are swallowed.
			/// </summary>
			public override void run()
			{
				try {
					listener.sendInProgress = true;
					QaAutoManager.getInstance().done();
				}
				catch (System.Exception e) {
				}
			}
		}

		private class WorkKeysThread : SupportClass.ThreadClass
		{
			private QaIdleListener listener;

			internal WorkKeysThread(QaIdleListener listener, string name) : base(name)
			{
				this.listener = listener;
			}

			/// <summary>
			/// Replays the script in xmlFromServer. Each tag 3 supplies the step's key and key
			/// string (attribute 2), its type (attribute 3) and its continue-on-failure value
			/// (attribute 1). Text is acted on only once a tag 4 and a tag 3 whose key is 18 have
			/// been seen.
			/// </summary>
			public override void run()
			{
				WbxmlSerializer serializer = QaAutoManager.getInstance()._s;
				try {
					if (QaAutoManager.getInstance().xmlFromServer != null) {
						WbxmlParser parser = new WbxmlParser();
						ByteArrayInputStream input = new ByteArrayInputStream(QaAutoManager.getInstance().xmlFromServer);
						parser.setInput(input, "UTF-8");
						bool done = false;
						bool inResultData = false;
						bool isTestStep = false;
						// -2 marks values not yet read from any tag.
						int type = -2;
						int continueOnFailure = -2;
						int key = -2;
						string keyStr = null;
						while (!done) {
							switch (parser.next()) {
							case 1: //end of document
								done = true;
								break;
							case 2: //start tag
								switch (parser.getName()) {
								case 3:
									key = parser.findAttributeValue(2);
									keyStr = parser.findAttributeValueString(2);
									type = parser.findAttributeValue(3);
									continueOnFailure = parser.findAttributeValue(1);
									if (key == 18) {
										isTestStep = true;
									}
									break;
								case 4:
									inResultData = true;
									break;
								}
								break;
							case 4: { //text
								string text = parser.getText().Trim();
								// Whitespace-only text between tags is skipped.
								if (!inResultData || !isTestStep || com.yahoo.go.util.Util.isEmpty(text)) {
									break;
								}
								bool failed = false;
								string result = null;
								// A failing step writes result with resultType and keyStr, and a
								// continueOnFailure of 0 ends the run.
								int resultType = type;
								switch (type) {
								case 3: {
									//select the component at the given position from the top
									string[] parts = com.yahoo.go.util.Util.split(text, ',');
									string error = null;
									// text is two comma-separated values, and only the second, the
									// position, is used. For "x,2" the code presses up until the
									// selection stops changing, then presses down twice; a down
									// press that leaves the selection unchanged fails the step.
									if (parts != null && parts.Length == 2) {
										int position = Integer.valueOf(parts[1].Trim()).intValue();
										object[] usi = PanelController.smGetUSI();
										// Only screens with no USI are handled; any other USI is
										// reported as a mismatch with result type 32.
										if (usi == null) {
											object selected = QaAutoManager.getInstance().getSelectedObj();
											while (QaIdleListener.sendKey(Canvas.UP, null) && selected != QaAutoManager.getInstance().getSelectedObj()) {
												selected = QaAutoManager.getInstance().getSelectedObj();
											}
											selected = QaAutoManager.getInstance().getSelectedObj();
											for (int step = 0; step < position; step++) {
												if (!QaIdleListener.sendKey(Canvas.DOWN, null)) {
													error = "Sending down key failed.";
													break;
												}
												if (selected == QaAutoManager.getInstance().getSelectedObj()) {
													error = "No component selectable at expected position";
													break;
												}
												selected = QaAutoManager.getInstance().getSelectedObj();
											}
										}
										else {
											error = "Usi did not match. Actual: " + usi;
										}
									}
									else {
										error = "definition wrong. should be 2 values separated by comma";
									}
									if (error != null) {
										failed = true;
										result = error;
										resultType = 32;
									}
									break;
								}
								case 13: {
									//scroll the carousel to a widget
									if (!CarouselPanel.getInstance().isActivePanel()) {
										listener.cancelBack();
									}
									bool scrolled = false;
									string widgetId = null;
									if (CarouselPanel.getInstance().isActivePanel()) {
										widgetId = text;
										scrolled = listener.scrollToWidget(widgetId);
									}
									if (!scrolled) {
										failed = true;
										result = (string)javaNet.lang.String.valueOf((object)widgetId);
									}
									break;
								}
								case 14: {
									//enter text into the selected edit control
									object selected = QaAutoManager.getInstance().getSelectedObj();
									if (selected is com.yahoo.go.skinui.LineEditControl) {
										((com.yahoo.go.skinui.LineEditControl)selected).setText(text);
										com.yahoo.go.skinui.SkinManager.inst().invalidateCommands();
										com.yahoo.go.skinui.SkinManager.inst().loadCommands();
										QaIdleListener.reallyWaitForAWhile(1);
									}
									break;
								}
								case 19:
									//recorded wait
									if (!QaAutoManager.getInstance()._ignoreRecordedWaits) {
										WMUtils.Sleep(Long.parseLong(text));
									}
									break;
								case 24: {
									// text is two values separated by ';'. The second is pressed
									// as a key only when there is no USI, and the run ends only if
									// that press fails while continueOnFailure is 0.
									string[] parts = com.yahoo.go.util.Util.split(text, ';');
									if (parts != null && parts.Length == 2) {
										if (PanelController.smGetUSI() == null && !listener.sendDefKeys(parts[1], serializer, keyStr, continueOnFailure) && continueOnFailure == 0) {
											done = true;
										}
									}
									break;
								}
								case 46: {
									//select the component with the given caption
									bool found = QaIdleListener.sendKey(Canvas.DOWN, text);
									if (!found) {
										found = QaIdleListener.sendKey(Canvas.UP, text);
									}
									if (!found) {
										failed = true;
										result = "Could not find component with expected caption.";
									}
									break;
								}
								case 32: {
									//no screen state expected
									QaIdleListener.waitForAWhile(false);
									object[] usi = PanelController.smGetUSI();
									if (usi != null) {
										failed = true;
										result = (string)javaNet.lang.String.valueOf((object)usi);
									}
									break;
								}
								case 44: {
									//count of selectable components
									QaIdleListener.waitForAWhile(false);
									// Counts the selectable components in lastLayout: for example,
									// 5 components with 3 selectable give 3. A different expected
									// count fails with the actual count.
									int expected = Integer.valueOf(text).intValue();
									int size = QaAutoManager.getInstance().lastLayout.size();
									int selectable = 0;
									for (int index = size - 1; index >= 0; index--) {
										com.yahoo.go.skinui.Component component = QaAutoManager.getInstance().lastLayout.elementAt(index);
										if (component.isSelectable()) {
											selectable++;
										}
									}
									if (expected != selectable) {
										failed = true;
										result = javaNet.lang.String.valueOf(selectable).ToString();
									}
									break;
								}
								case 49: {
									//report all captions on screen
									QaIdleListener.waitForAWhile(false);
									// This step checks nothing. It writes one result holding text
									// (or "nocaptions"), then one type 47 result per caption keyed
									// keyStr__index, for example "k__0" and "k__1".
									string[] captions = QaAutoManager.getInstance()._captions;
									bool hasCaptions = captions != null && captions.Length > 0;
									string reported = text;
									if (!hasCaptions) {
										reported = "nocaptions";
									}
									listener.addResult(reported, type, keyStr);
									if (hasCaptions) {
										for (int index = 0; index < captions.Length; index++) {
											listener.addResult(captions[index], 47, keyStr + "__" + index);
										}
									}
									break;
								}
								case 47:
								case 48: {
									//a caption on screen equals (47) or contains (48) the text
									QaIdleListener.waitForAWhile(false);
									bool found = false;
									string[] captions = QaAutoManager.getInstance()._captions;
									if (captions != null && captions.Length > 0) {
										for (int index = 0; index < captions.Length; index++) {
											string caption = captions[index].Trim();
											if (!com.yahoo.go.util.Util.isEmpty(caption)) {
												if (type == 47 && caption.Equals(text)) {
													found = true;
													break;
												}
												if (type == 48 && caption.IndexOf(text) != -1) {
													found = true;
													break;
												}
											}
										}
									}
									if (!found) {
										// The failure reports all captions joined with commas, for
										// example "A,B" for captions A and B, or the expected text
										// when there are no captions.
										string actual = text;
										if (captions != null && captions.Length > 0) {
											actual = "";
											for (int index = 0; index < captions.Length; index++) {
												actual = actual + captions[index] + ",";
											}
										}
										if (actual.LastIndexOf(",") == actual.Length - 1) {
											actual = actual.Substring(0, actual.Length - 1);
										}
										failed = true;
										result = actual;
									}
									break;
								}
								case 50: {
									//selected caption contains the text
									QaIdleListener.waitForAWhile(false);
									string actual = QaAutoManager.getInstance().getSelectedObjCaption();
									// An empty caption matches the literal text "null"; otherwise
									// the trimmed caption must contain the trimmed text.
									if (!((actual.Equals("") && text.Equals("null")) || actual.Trim().IndexOf(text.Trim()) != -1)) {
										failed = true;
										result = actual;
									}
									break;
								}
								case 30: {
									//selected caption equals the text
									QaIdleListener.waitForAWhile(false);
									string actual = QaAutoManager.getInstance().getSelectedObjCaption();
									// Same rule as type 50, except that the trimmed caption must
									// equal the trimmed text.
									if (!((actual.Equals("") && text.Equals("null")) || actual.Trim().Equals(text.Trim()))) {
										failed = true;
										result = actual;
									}
									break;
								}
								case 31: {
									//selected widget in the carousel
									QaIdleListener.waitForAWhile(false);
									string message = text;
									if (CarouselPanel.getInstance().isActivePanel()) {
										int idx = com.yahoo.go.skinui.NavigationBar3.getInstance().getSelectedIndex();
										if (idx != -1) {
											WidgetDescriptor wd = WidgetManager.getInstance().getWidgetDescriptorByIndex(idx);
											if (!com.yahoo.go.util.Util.isEqual(wd.widgetID, text)) {
												message = (string)javaNet.lang.String.valueOf((object)wd.widgetID);
												failed = true;
											}
										}
										else {
											message = "No widget in carousel active";
											failed = true;
										}
									}
									else {
										message = "Carousel not active";
										failed = true;
									}
									// result is always set here, but it is written only when
									// failed is true.
									result = message;
									break;
								}
								case 45:
									// Unlike type 19, this wait ignores _ignoreRecordedWaits.
									WMUtils.Sleep(Long.parseLong(text));
									break;
								default:
									// Any other type is treated as a plain key step.
									if (!listener.sendDefKeys(text, serializer, keyStr, continueOnFailure) && continueOnFailure == 0) {
										done = true;
									}
									break;
								}
								if (failed) {
									listener.addResult(result, resultType, keyStr);
									if (continueOnFailure == 0) {
										done = true;
									}
								}
								break;
							}
							}
						}
						// Ends the serializer's current tag, then hands off to SendResultsThread.
						// sendingIt becomes true before workingIt is cleared, so a tick in between
						// still skips.
						serializer.endTag();
						listener.sendingIt = true;
						listener.addDoneThread();
						listener.workingIt = false;
					}
				}
				catch (System.Exception e) {
					// On any exception the same closing steps run, so the results gathered so far
					// are still sent; an IOException from endTag is ignored.
					try {
						serializer.endTag();
					}
					catch (System.IO.IOException ioe) {
					}
					listener.sendingIt = true;
					listener.addDoneThread();
					listener.workingIt = false;
				}
			}
		}
	}
}
