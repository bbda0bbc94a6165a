/*
 * Runs automated UI test cases against the running app. processJob fetches a test case over HTTP
 * as WBXML, reads its option flags and opens a WBXML result document. Per key press,
 * beforeRecordKey captures the selection and recordKey appends the key, any typed text and
 * validation snapshots (captions, layouts, selectable counts, waits) as numbered entries. The key
 * sequence 1,1,1,1 ends recording, and done then closes the document and uploads it, in 1000-byte
 * chunks when large. The single shared instance holds this state: _tid marks a test case in
 * progress, and _s/_request hold the open result document across all these calls.
 */
using System;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app.qa
{

/// <summary>
/// Singleton that also acts as its own ticket listener, so every ticket it queues comes back to it.
/// </summary>
public class QaAutoManager:AbstractManager, ITicketListener
{
	/// <summary>
	/// WBXML tag codes, used both when parsing the server's test case and when writing requests and
	/// results.
	/// </summary>
	public const int TAG_TESTCASES = 0;
    public const int TAG_GLOBALDATA = 1;
    public const int TAG_TESTCASE = 2;
    public const int TAG_TESTDATA = 3;
    public const int TAG_VALUE = 4;
    /// <summary>
    /// WBXML attribute codes; ATTR_KEY carries either an ATTR_VAL_ code or a running key counter,
    /// and ATTR_DATATYPE carries an ATTR_VAL_ code.
    /// </summary>
    public const int ATTR_ID = 0;
    public const int ATTR_TYPE = 1;
    public const int ATTR_KEY = 2;
    public const int ATTR_DATATYPE = 3;
    public const int ATTR_XMLNS = 4;
    public const int ATTR_LOCALE = 5;
    /// <summary>
    /// Codes for the values of ATTR_KEY and ATTR_DATATYPE, shared with the server side of the
    /// protocol.
    /// </summary>
    public const int ATTR_VAL_STOP = 0;
    public const int ATTR_VAL_OPTIONS = 1;
    public const int ATTR_VAL_RECORD = 2;
    public const int ATTR_VAL_LAYOUT = 3;
    public const int ATTR_VAL_RECORDLAYOUTLABEL = 4;
    public const int ATTR_VAL_RECORDLAYOUTID = 5;
    public const int ATTR_VAL_TEXT = 6;
    public const int ATTR_VAL_RECORDLAYOUTCOUNT = 7;
    public const int ATTR_VAL_RECORDWAITS = 8;
    public const int ATTR_VAL_IGNOREWAITS = 9;
    public const int ATTR_VAL_FLASH = 10;
    public const int ATTR_VAL_RECORDFTICAPTIONS = 11;
    public const int ATTR_VAL_COLLECTLAYOUTSWHENRECORDING = 12;
    public const int ATTR_VAL_CLAYOUT = 13;
    public const int ATTR_VAL_LINEEDITCONTROL = 14;
    public const int ATTR_VAL_VALIDATIONS = 15;
    public const int ATTR_VAL_ERRORS = 16;
    public const int ATTR_VAL_CONTINUE = 17;
    public const int ATTR_VAL_KEYS = 18;
    public const int ATTR_VAL_RECORDEDWAIT = 19;
    public const int ATTR_VAL_EXPECTED = 20;
    public const int ATTR_VAL_FTCHECK = 21;
    public const int ATTR_VAL_LAYOUTOPTIONS = 22;
    public const int ATTR_VAL_MENU = 23;
    public const int ATTR_VAL_OPTLAYOUT = 24;
    public const int ATTR_VAL_SENDLAYOUT = 25;
    public const int ATTR_VAL_FAILURE = 26;
    public const int ATTR_VAL_RESULT = 27;
    public const int ATTR_VAL_ACTUAL = 28;
    public const int ATTR_VAL_LAYOUTS = 39;
    public const int ATTR_VAL_TEXTCMP = 30;
    public const int ATTR_VAL_CLAYOUTCMP = 31;
    public const int ATTR_VAL_USICMP = 32;
    public const int ATTR_VAL_KEYSTOREMOVE = 33;
    public const int ATTR_VAL_LABEL = 34;
    public const int ATTR_VAL_ID = 35;
    public const int ATTR_VAL_COUNT = 36;
    public const int ATTR_VAL_MIDVERSION = 37;
    public const int ATTR_VAL_LOCALE = 38;
    public const int ATTR_VAL_UNIQUEID = 39;
    public const int ATTR_VAL_MODEL = 40;
    public const int ATTR_VAL_PARAM = 41;
    public const int ATTR_VAL_TCASEID = 42;
    public const int ATTR_VAL_USI = 43;
    public const int ATTR_VAL_USICOUNTCMP = 44;
    public const int ATTR_VAL_WAIT = 45;
    public const int ATTR_VAL_UPDOWNSELECTION = 46;
    public const int ATTR_VAL_FTICAPTIONCMP = 47;
    public const int ATTR_VAL_FTIPARTIALCAPTIONCMP = 48;
    public const int ATTR_VAL_FTICAPTIONCMPONCE = 49;
    public const int ATTR_VAL_PARTIALTEXTCMP = 50;
    /// <summary>
    /// Last four keys pressed outside a line edit control, oldest at index 0; isCheat matches
    /// against it to detect the stop sequence.
    /// </summary>
    private static char[] s_cheatKeyHistory = new char[4];
    private const String MIDLET_VERSION = "MIDlet-Version";
    private const String _HTTP = "http://";
    private const String _TRUE = "true";
   private const String GETTESTCASE = "gettestcase";
	internal const String TEST_CLIENT_ID = "testClientId";
    internal const String TESTCASE_SERVER = "testcaseServer";
    /// <summary>
    /// True from the moment a test case sets its record option to true until the stop sequence is
    /// handled in recordKey.
    /// </summary>
    public bool _recording;
    private bool _recordLayout;
    private bool _recordCaption;
    private bool _recordFTICaptions;
    private bool _recordWaits;
    internal bool _ignoreRecordedWaits;
    internal bool _flash;
    private bool _recordLayoutCount;
    /// <summary>
    /// Id of the test case in progress; non-null blocks processJob from fetching another and lets
    /// done upload; done resets it to null.
    /// </summary>
    public String _tid;
    /// <summary>
    /// Cached selected component; getSelectedObj fills it from lastLayout when it is null, and
    /// setSelectedObject replaces it.
    /// </summary>
    private com.yahoo.go.skinui.Component _selectedObj;
    /// <summary>
    /// Caption override; when non-null, getSelectedObjCaption returns it instead of reading the
    /// selected object; setSelectedObject clears it.
    /// </summary>
    public String _selCaption;
    private String[] _errors;
    internal String[] _captions;
    /// <summary>
    /// Selection captured by beforeRecordKey before a key is handled, compared by recordKey with
    /// the selection afterwards.
    /// </summary>
    private Object lastSel;
    private bool firstKey;
    /// <summary>
    /// Text of the line edit control being typed into, refreshed on each key while it stays
    /// selected and written out once focus leaves it.
    /// </summary>
    private String lineEditText;
    /// <summary>
    /// Running index written as the key attribute of every entry addKey writes, so recorded keys
    /// and validation entries share one increasing sequence.
    /// </summary>
    private int keyRecordCounter;
    internal com.yahoo.go.skinui.Layout lastLayout;
    /// <summary>
    /// Time of the previous key press in milliseconds; 0 at the start of recording, so the first
    /// key only stamps the time.
    /// </summary>
    private long s_lastKeyPressTime;
    internal String _midVersion;
    public static QaAutoManager inst;
    private bool _stopRecording;
    /// <summary>
    /// Id of the carousel widget selected at the first recorded key; on stop it is recorded again
    /// and scrolled back to.
    /// </summary>
    private String goBackTo;
    /// <summary>
    /// Buffer and serializer of the result document; processJob creates them with three tags open,
    /// and addKey, recordKey and done write into them.
    /// </summary>
    internal ByteArrayOutputStream _request;
    internal WbxmlSerializer _s;
    internal byte[] xmlFromServer;

	/// <summary>
	/// Private so that instances come only from getInstance.
	/// </summary>
	private QaAutoManager() : base("qpauto", "1.0.0")
	{
		_stopRecording=false;
		goBackTo=null;
		_request=null;
		_s=null;
		xmlFromServer=null;
	}
		
	/// <summary>
	/// Creates the instance lazily on first call and registers it once as idle listener, ticket
	/// listener and midlet event listener; later calls return the same object.
	/// </summary>
	public static QaAutoManager getInstance()
	{
		if (inst == null) 
		{
			inst=new QaAutoManager();
            inst._midVersion=RallaLin.getRallaLinAppProperty(MIDLET_VERSION);
            UITimerThread.addIdleListener((IIdleTimeListener) inst, ATTR_VAL_ACTUAL);
            inst.setTicketListener(inst);
            RallaLin.addMidletEventListener(inst);
        }
		return inst;
    }

	/// <summary>
	/// Queues the ticket with this manager as handler, inside a startPage/endPage pair.
	/// </summary>
	public virtual  void  addTicket(Ticket ticket)
	{
        startPage(this);
        addJobToQueue(ticket, this, 0, null);
        endPage();
    }

	public  override byte[] addServiceRequest(Ticket job)
	{
		return null;
    }

	public  override void  processServiceResponse(Ticket job, String version, InputStream response)
	{
	}
	
	public  override void  startCommand(int type, WbxmlSerializer serializer)
	{
    }
	
	public  override void  startQuery(int type, WbxmlSerializer serializer)
	{
    }
	
	public virtual  void  ticketReturned(Ticket ticket, int errorCode, String string_Renamed)
	{
	}

	/// <summary>
	/// Any status change returns the ticket with code 0, so a ticket never lingers in a non-final
	/// state.
	/// </summary>
	public override void stateChanged(Ticket ticket, int status)
	{
		returnTicket(ticket, 0, null);
    }
	
	/// <summary>
	/// Fetches the next test case and prepares recording. It returns at once while a test case is
	/// in progress, clears selection, errors and captions, then parses the server reply, opening
	/// the result document at the testcase tag and setting option flags from testdata values. The
	/// listener's readingIt flag is raised for the duration and lowered in finally.
	/// </summary>
	public  override void  processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, Object[] params_Renamed)
	{
        // A non-null _tid means a recorded test case has not yet been sent by done.
        if (_tid != null)
            return;
        QaIdleListener.getInstance(false).readingIt=true;

        bool anErrorOccurred=false;
        _selectedObj=null;
        _selCaption=null;
        _errors=null;
        _captions=null;
        ByteArrayInputStream xmlToParse=null;
        try
        {
            logMessage("Getting New Test Case");
            xmlFromServer=httpExecute(GETTESTCASE, "");
            if (xmlFromServer != null && xmlFromServer.Length > 0)
            {
                xmlToParse=new ByteArrayInputStream(xmlFromServer);
                parser.setInput(xmlToParse, "UTF-8");
                
                bool done=false;
                bool skipRecord=false;
                bool dataRecord=false;
                // -2 matches no ATTR_VAL_ code, so text before the first testdata tag sets no
                // option.
                int currentTag=- 2;
                while (!done)
                {
                    int event_Renamed=parser.next();
                    switch (event_Renamed)
                    {
                        
                        case WbxmlParser.END_DOCUMENT: 
                            
                            done=true;
                            logMessage("Testcase retrieved");
                            break;

                        case WbxmlParser.START_TAG: 
                            int name=parser.getName();
                            switch (name)
                            {
                            
                                // Opens testcases, testcase (with id and, when set, locale) and a
                                // testdata keys tag, all left open; recordKey closes the keys tag
                                // on stop and done closes the other two.
                                case TAG_TESTCASE: 
                                    String testcaseId=parser.findAttributeValueString(ATTR_ID);
                                
                                    _tid=testcaseId;
                                    _request=new ByteArrayOutputStream();
                                    _s=new WbxmlSerializer();
                                    _s.setOutput(_request, "UTF-8");
                                    _s.startDocument("UTF-8", null);
                                    _s.startTag(TAG_TESTCASES);
                                    _s.attribute(ATTR_XMLNS, "http://www.qaauto.example");
                                
                                    _s.startTag(TAG_TESTCASE);
                                    _s.attribute(ATTR_ID, testcaseId);
                                    String lang=RallaLin.s_rallalin_intl;
                                    if (!Util.isEmpty(lang))
                                        _s.attribute(ATTR_LOCALE, lang);
                                
                                    _s.startTag(TAG_TESTDATA);
                                    _s.attribute(ATTR_KEY, ATTR_VAL_KEYS);
                                    break;

                                case TAG_TESTDATA:
                                    // The key attribute of each testdata tag decides which option
                                    // the following text sets; the options key also enables text
                                    // handling via skipRecord.
                                    currentTag=parser.findAttributeValue(ATTR_KEY);
                                    if (currentTag == ATTR_VAL_OPTIONS)
                                        skipRecord=true;
                                    break;

                                case TAG_VALUE:
                                    // Neither flag is reset later, so once any value tag or
                                    // options key is seen, every non-empty text is matched against
                                    // the current key.
                                    dataRecord=true;
                                    break;
                            }
                            break;

                        case WbxmlParser.TEXT: 
                            String value_Renamed=parser.getText().Trim();
                            bool valIsEmpty=Util.isEmpty(value_Renamed);
                            // Only non-empty text changes a flag; boolean options compare
                            // case-insensitively with "true", so "TRUE" or "True" both set the
                            // flag and any other text clears it.
                            if (dataRecord || skipRecord)
                            {
                                if (!valIsEmpty)
                                {
                                    switch (currentTag)
                                    {
                                    
                                        case ATTR_VAL_FLASH:
                                            _flash=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        case ATTR_VAL_IGNOREWAITS:
                                            _ignoreRecordedWaits=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        case ATTR_VAL_LAYOUT:
                                            _recordLayout=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        case ATTR_VAL_RECORDLAYOUTCOUNT:
                                            _recordLayoutCount=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        case ATTR_VAL_RECORDWAITS:
                                            _recordWaits=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        case ATTR_VAL_RECORDFTICAPTIONS:
                                            _recordFTICaptions=(value_Renamed.ToUpper().Equals((_TRUE.ToUpper())))?true:false;
                                            break;

                                        case ATTR_VAL_TEXT:
                                            _recordCaption=(value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))?true:false;
                                            break;

                                        // A true record value resets the recording state; only
                                        // true starts recording, and any other value leaves it
                                        // unchanged.
                                        case ATTR_VAL_RECORD:
                                            if (value_Renamed.ToUpper().Equals(_TRUE.ToUpper()))
                                            {
                                                _stopRecording=false;
                                                // Fills the history with (char)-1, a value no key
                                                // press matches, so keys from before this test case
                                                // cannot complete the stop sequence.
                                                for (int i=0; i <= 3; i++)
                                                    s_cheatKeyHistory[i]=unchecked((char) - 1);
                                                _recording=true;
                                                firstKey=true;
                                                s_lastKeyPressTime=0;
                                                keyRecordCounter=0;
                                            }
                                
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            String cause=e.Message;
            if (!Util.isEmpty(cause))
                addError(cause);
            // An error only counts once a test case id was read; earlier failures are noted in
            // _errors but do not trigger sending.
            if (_tid != null)
            {
                addError("Problem in reading/parsing the wbxml");
                anErrorOccurred=true;
            }
        }
		finally
        {
            if (xmlToParse != null)
                xmlToParse.close();
            // On a parse failure after the test case started, the listener is told to send, so the
            // partial result still goes through done.
            if (anErrorOccurred)
            {
                QaIdleListener.getInstance(false).sendingIt=true;
                QaIdleListener.getInstance(false).addDoneThread();
            }
			else
            if (_tid != null && _recording)
            {
				SkinManager.inst().repaint(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
				logMessage("Recording now");
            }

            // The ticket is returned with code 0 in every case, success or failure.
            int i1=0;
            returnTicket(ticket, i1, null);
            QaIdleListener.getInstance(false).readingIt=false;	
        }
    }
	
	/// <summary>
	/// Posts a WBXML request to the test server and returns the raw reply bytes, or null if
	/// building, sending or reading fails, since the exception is swallowed. The body is a
	/// globaldata options block holding the parameters as a param value, plus the test case id when
	/// one is in progress.
	/// </summary>
	private byte[] httpExecute(String method, String parameters)
	{
		YHttp h=new YHttp();

		InputStream s=null;
        byte[] retBytes=null;
        try
        {
            
            ByteArrayOutputStream req=new ByteArrayOutputStream();
            WbxmlSerializer serializer=new WbxmlSerializer();
            serializer.setOutput(req, "UTF-8");
            serializer.startDocument("UTF-8", null);
            serializer.startTag(TAG_TESTCASES);
            serializer.attribute(ATTR_XMLNS, "http://www.qaauto.example");
            serializer.startTag(TAG_GLOBALDATA);
            serializer.attribute(ATTR_ID, "options");
            serializer.startTag(TAG_TESTDATA);
            serializer.attribute(ATTR_KEY, ATTR_VAL_PARAM);
            serializer.startTag(TAG_VALUE);
            serializer.text(parameters);
            serializer.endTag();
            serializer.endTag();
            // The test case id is only included once processJob has set _tid, so messages logged
            // before that carry no id.
            if (_tid != null)
            {
                serializer.startTag(TAG_TESTDATA);
                serializer.attribute(ATTR_KEY, ATTR_VAL_TCASEID);
                serializer.startTag(TAG_VALUE);
                serializer.text(_tid);
                serializer.endTag();
                serializer.endTag();
            }
            serializer.endTag();
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();
			
            String lang=RallaLin.s_rallalin_intl;
            if (Util.isEmpty(lang))
                lang="";
			

            // The method name and query values are appended to the data host; spaces in the
            // platform string become underscores, e.g. "a b c" gives model=a_b_c.
            String apiCall=_HTTP + QaIdleListener._dataHost + "/" + method + "&midversion=" + _midVersion + "&locale=" + lang + "&uniqueid=" + QaIdleListener._uniqueClientId + "&model=" + replaceString(RallaLin.s_platformString, " ", "_");
           s=h.getInputStream(apiCall, req.toByteArray());
            retBytes=Util.readAsByteArray(s, - 1);
            if (retBytes.Length > 0)
			    DebugHelper.log(1, "results: " + (string)new javaNet.lang.String(retBytes));
        }
        catch (Exception ex)
        {
		}
		finally
        {
            if (s != null)
            {
                try
                {
                    s.close();
                }
                catch (System.IO.IOException e)
				{
				}
            }
            h=null;
        }
        // Stays null when an exception occurred before the read finished.
        return retBytes;
    }
	
	/// <summary>
	/// Finishes and uploads the result document, only when a test case is in progress. Collected
	/// errors go in an errors testdata block, then testcase and testcases are closed; the keys tag
	/// must already be closed by recordKey's stop branch for the tags to nest as intended.
	/// </summary>
	public virtual void done()
	{
        if (_tid != null)
        {
            YHttp h=new YHttp();
            
            InputStream s=null;
            try
            {
                
                ByteArrayOutputStream req=_request;
                WbxmlSerializer serializer=_s;
                int i;
                // Each error becomes its own value element inside one errors testdata entry.
                if (_errors != null && _errors.Length > 0)
                {
                    serializer.startTag(TAG_TESTDATA);
                    serializer.attribute(ATTR_KEY, ATTR_VAL_ERRORS);
                    for (i = 0; i < _errors.Length; i++)
                    {
                        serializer.startTag(TAG_VALUE);
                        serializer.text(_errors[i]);
                        serializer.endTag();
                    }
                    serializer.endTag();
                }
                // These close the testcase and testcases tags that processJob opened.
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();
                serializer.flush();
                logMessage("Start sending results");
               
                String lang=RallaLin.s_rallalin_intl;
                if (Util.isEmpty(lang))
                    lang="";
                
                String apiCall=_HTTP + QaIdleListener._dataHost + "/" + "sendbytes" + "&midversion=" + _midVersion + "&locale=" + lang + "&uniqueid=" + QaIdleListener._uniqueClientId + "&model=" + replaceString(RallaLin.s_platformString, " ", "_");
               
                byte[] retBytes=null;
                byte[] clientRequest=req.toByteArray();
                // Larger requests are split into 1000-byte chunks flagged start/end. For 2500
                // bytes: 3 chunks, bytes 0-999 with start=true, 1000-1999 with neither, 2000-2499
                // with end=true.
                int MAX_SIZE=1000;
                if (clientRequest.Length > MAX_SIZE)
                {
                    
                    // Always one more than the whole chunks; when the length is an exact multiple
                    // of 1000 the last pass copies zero bytes and still sends the end=true
                    // request.
                    int numberOfTimes=clientRequest.Length / MAX_SIZE + 1;
                    bool endTime=false;
                    bool firstTime=true;
                    for (int times=0; times < numberOfTimes; times++)
                    {
                        int end=(times + 1) * MAX_SIZE;
                        int start=times * MAX_SIZE;
                        
                        
                        if (end > clientRequest.Length)
                        {
                            end=clientRequest.Length;
                            endTime=true;
                        }
                        byte[] requestBytes=new byte[end - start];
                        Array.Copy(clientRequest, start, requestBytes, 0, end - start);
                        
                        // The last chunk is checked before the first, so a chunk that is both
                        // never gets start=true.
                        if (endTime)
                        {
                            s=h.getInputStream(apiCall + "&start=false&end=true", requestBytes);
                            retBytes=Util.readAsByteArray(s, - 1);
                            if (retBytes.Length > 0)
                                DebugHelper.log(1, "results: " + (string)new javaNet.lang.String(retBytes));
                        }
                        else
                        if (firstTime)
                        {
                            s=h.getInputStream(apiCall + "&start=true&end=false", requestBytes);
                            retBytes=Util.readAsByteArray(s, - 1);
                            if (retBytes.Length > 0)
                                DebugHelper.log(1, "results: " + (string)new javaNet.lang.String(retBytes));
                            firstTime=false;
                        }
                        else
                        {
                            s=h.getInputStream(apiCall + "&start=false&end=false", requestBytes);
                            retBytes=Util.readAsByteArray(s, - 1);
                            if (retBytes.Length > 0)
                                DebugHelper.log(1, "results: " + (string)new javaNet.lang.String(retBytes));
                        }
                    }
                }
                else
                {
                    s=h.getInputStream(apiCall, req.toByteArray());
                    retBytes=Util.readAsByteArray(s, - 1);
                    if (retBytes.Length > 0)
                        DebugHelper.log(1, "results: " + (string)new javaNet.lang.String(retBytes));
                }
			}
			catch (Exception ex)
			{
			}
			finally
            {
                // Runs whether or not the upload succeeded, so the listener flags are cleared and
                // _tid is reset, letting processJob fetch the next test case.
                QaIdleListener.getInstance(false).sendingIt=false;
                QaIdleListener.getInstance(false).sendInProgress=false;
                if (_request != null)
                    _request.close();
                if (s != null)
                {
                    try
                    {
                        s.close();
                    }
                    catch (System.IO.IOException e)
					{
					}
                }
                h=null;
                
                SkinManager.inst().repaint(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
                _tid=null;
			}
		}
	}

	/// <summary>
	/// Appends validation entries describing the current screen after a key entry: the selected
	/// caption when text recording is on, layout data when layout recording is on, and a marker
	/// entry when FTI caption recording is on. Each entry takes the next key counter value.
	/// </summary>
	public virtual void  addValidationInformationToLastSelectedKey()
	{
        if (_recordCaption)
        {
            String captionToRecordFirst=getSelectedObjCaption();
            if (!Util.isEmpty(captionToRecordFirst))
                addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_TEXTCMP, captionToRecordFirst);
            
        }
        
        // If we need to record layouts as well, send those to the wbxml too
        if (_recordLayout)
            layoutToWbxml(false, false, _recordLayoutCount);
        
        // If we need to record FTIcaptions as well, send those to the wbxml too
        if (_recordFTICaptions)
            addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_FTICAPTIONCMPONCE, "RunOnceToAddAllCaptions");
    }
	
	/// <summary>
	/// Runs before a key is handled: saves the current selection for recordKey, updates the
	/// stop-key history, records the starting carousel widget on the first key, and records the
	/// delay since the previous key when waits are recorded. Keys typed into a line edit control do
	/// not touch the history, so typing 1111 as text does not stop recording.
	/// </summary>
	public virtual void  beforeRecordKey(int key)
	{
        lastSel=getSelectedObj();
        if (!(lastSel is com.yahoo.go.skinui.LineEditControl))
        {
            // Shifts the history left and puts the new key in slot 3, keeping the four most recent
            // keys in order.
            for (int i=0; i < 3; i++)
                s_cheatKeyHistory[i]=s_cheatKeyHistory[i + 1];
            s_cheatKeyHistory[3]=(char) key;
            if (isCheat('1', '1', '1', '1'))
            {
                // keys 1,1,1,1 stop the recording and are not recorded
                _stopRecording=true;
                return ;
            }
        }
        // if user pressed a key right off from launcher, record the selected widget first
        if (firstKey)
        {
            // Only when the carousel is active and has a selected index; the widget id is recorded
            // as a layout entry and kept in goBackTo for the stop step.
            if (CarouselPanel.getInstance().isActivePanel())
            {
                int currPosition=NavigationBar3.getInstance().getSelectedIndex();
                if (currPosition != - 1)
                {
                    WidgetDescriptor widget=WidgetManager.getInstance().getWidgetDescriptorByIndex(currPosition);
                    try
                    {
                        addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_CLAYOUT, (string)javaNet.lang.String.valueOf((object)widget.widgetID));
                        getInstance().goBackTo=widget.widgetID;
                    }
                    catch (System.IO.IOException e)
                    {
                    }
                }
            }
            firstKey=false;
        }
        
        // for recording delays as well
        if (_recordWaits && !(lastSel is com.yahoo.go.skinui.LineEditControl))
        {
            // s_lastKeyPressTime is 0 until the first key, so the first key only stamps the time;
            // afterwards it holds a timestamp. E.g. keys at 10000 and 12500 ms record a wait of
            // "2500".
            if (s_lastKeyPressTime > 200)
            {
                long delay=javaNet.lang.System.currentTimeMillis() - s_lastKeyPressTime;
                s_lastKeyPressTime=javaNet.lang.System.currentTimeMillis();
                try
                {
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_RECORDEDWAIT, (string)javaNet.lang.String.valueOf((object)Convert.ToString(delay)));
                }
                catch (System.IO.IOException e)
                {
                }
            }
            else
            {
                s_lastKeyPressTime=javaNet.lang.System.currentTimeMillis();
                return ;
            }
        }
        else
        {
            s_lastKeyPressTime=javaNet.lang.System.currentTimeMillis();
        }
    }

	/// <summary>
	/// Writes one testdata entry keyed by keyStr, with a datatype attribute unless dataType is -1,
	/// and bumps keyRecordCounter. Needs _s to be the open serializer from processJob.
	/// </summary>
	private void addKey(String keyStr, int dataType, String value_Renamed)
	{
        _s.startTag(TAG_TESTDATA);
        _s.attribute(ATTR_KEY, keyStr);
        if (dataType != - 1)
            _s.attribute(ATTR_DATATYPE, dataType);
        _s.startTag(TAG_VALUE);
        _s.text(value_Renamed);
        _s.endTag();
        _s.endTag();
        keyRecordCounter++;
	}


	/// <summary>
	/// Records a key after it has been handled, choosing by whether the selection before (lastSel)
	/// and after (currObj) is a line edit control. Text typed into a line edit is gathered on each
	/// key while focus stays there and written once focus moves, before the key that moved it. Any
	/// exception is swallowed, so a failed write drops only that key.
	/// </summary>
	public virtual void  recordKey(int key)
	{
		try
		{
            
            if (!_stopRecording)
            {
                Object currObj=getInstance().getSelectedObj();
                // Focus moved from one line edit control to another: flush the first control's
                // text, then record the key and validations.
                if (lastSel is com.yahoo.go.skinui.LineEditControl && lastSel != currObj && currObj is com.yahoo.go.skinui.LineEditControl)
                {
                    
                    if (!String.IsNullOrEmpty(lineEditText))
                    {
                        addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_LINEEDITCONTROL, lineEditText);
                        lineEditText="";
                    }
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), - 1, (string)javaNet.lang.String.valueOf(key));
                    getInstance().addValidationInformationToLastSelectedKey();
                }
                else if (!(lastSel is com.yahoo.go.skinui.LineEditControl) && currObj is com.yahoo.go.skinui.LineEditControl)
                {
                    
                    // Focus moved into a line edit control from elsewhere: no text is pending, so
                    // only the key and validations are recorded.
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), - 1, (string)javaNet.lang.String.valueOf(key));
                    getInstance().addValidationInformationToLastSelectedKey();
                }
                else if (lastSel is com.yahoo.go.skinui.LineEditControl && !(currObj is com.yahoo.go.skinui.LineEditControl))
                {
                    
                    // Focus left a line edit control for something else: its text is flushed
                    // first, so the text precedes the key that left it.
                    if (!String.IsNullOrEmpty(lineEditText))
                    {
                        addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_LINEEDITCONTROL, lineEditText);
                        lineEditText="";
                    }
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), - 1, (string)javaNet.lang.String.valueOf(key));
                    getInstance().addValidationInformationToLastSelectedKey();
                }
                else if (lastSel is com.yahoo.go.skinui.LineEditControl && lastSel == currObj)
                {
                    // to grab text typed in line edit control throughout cycles
                    lineEditText=((com.yahoo.go.skinui.LineEditControl) lastSel).getText();
                }
                else
                {
                    // No line edit control involved: record the key code with no datatype,
                    // followed by validation entries.
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), - 1, (string)javaNet.lang.String.valueOf(key));
                    getInstance().addValidationInformationToLastSelectedKey();
                }
            }
            else
            {
                // Stop sequence seen: the four stop keys themselves are never recorded, and the
                // session is closed out here.
                SkinManager.inst().repaint(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height);
                if (getInstance().goBackTo != null && CarouselPanel.getInstance().isActivePanel())
                {
                    int currPosition=NavigationBar3.getInstance().getSelectedIndex();
                    if (currPosition != - 1)
                    {
                        addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_CLAYOUT, (string)javaNet.lang.String.valueOf((object)goBackTo));
                    }
                }
                // Closes the keys testdata tag opened by processJob, so done can append errors at
                // the testcase level.
                _s.endTag();
                QaIdleListener.getInstance(false).sendingIt=true;

                // Recording ends before the listener's done thread is started.
                _recording=false;

                QaIdleListener.getInstance(false).addDoneThread();
                // Scrolls the carousel back to the widget recorded at the first key and clears it,
                // so the next test case starts from the same widget.
                if (getInstance().goBackTo != null && CarouselPanel.getInstance().isActivePanel())
                {
                    QaIdleListener.getInstance(false).scrollToWidget(getInstance().goBackTo);
                    getInstance().goBackTo=null;
                }
            }
        }
        catch (Exception e)
        {
        }
    }

	/// <summary>
	/// Appends to _errors by copying into an array one element longer, creating a one-element array
	/// on the first call; order of calls is kept.
	/// </summary>
	public virtual void  addError(String item)
	{
        String[] newErrors;
        int j;
        if (_errors == null)
        {
            QaAutoManager enclosingInst=this;
            String[] generatedAux_2 = new String[1];
            generatedAux_2[0]=item;
            enclosingInst._errors=generatedAux_2;
            return ;
        }
        newErrors=new String[_errors.Length + 1];
        for (j=0; j < _errors.Length; j++)
            newErrors[j]=_errors[j];
        newErrors[_errors.Length]=item;
        _errors=newErrors;
    }

	/// <summary>
	/// Sends the message to the server's logmessage method and returns the reply as a string, or ""
	/// when the request failed.
	/// </summary>
	public virtual String logMessage(String value_Renamed)
	{
		byte[] reply=httpExecute("logmessage", value_Renamed);
		if (reply == null)
			return "";
		return (string)new javaNet.lang.String(reply);
    }

	/// <summary>
	/// Appends the control's plain text to _captions the same way addError grows _errors; empty
	/// captions are skipped.
	/// </summary>
	public virtual void  addFTICaption(com.yahoo.go.skinui.FTIControl aControl)
	{
        String caption=aControl.getPlainText();
        if (!Util.isEmpty(caption))
        {
            String[] newCaptions;
            int i;
            if (_captions == null)
            {
                QaAutoManager enclosingInst=this;
                String[] generatedAux_2 = new String[1];
                generatedAux_2[0]=caption;
                enclosingInst._captions=generatedAux_2;
                return ;
            }
            newCaptions=new String[_captions.Length + 1];
            for (i=0; i < _captions.Length; i++)
                newCaptions[i]=_captions[i];
            newCaptions[_captions.Length]=caption;
            _captions=newCaptions;
        }
    }

	/// <summary>
	/// Returns, in priority order: the _selCaption override, the selected component's text (plain
	/// text for FTI controls), the display name of the selected carousel widget, or "" when none
	/// applies.
	/// </summary>
	public virtual String getSelectedObjCaption()
	{
        if (_selCaption != null)
            return _selCaption;
        
        Object selectedObj=getSelectedObj();
        if (selectedObj != null && selectedObj is com.yahoo.go.skinui.Component)
        {
            if (selectedObj is com.yahoo.go.skinui.FTIControl)
            {
                return ((com.yahoo.go.skinui.FTIControl) selectedObj).getPlainText();
            }
            else
                return ((com.yahoo.go.skinui.Component) selectedObj).getText();
        }
        else if (selectedObj is CarouselPanel)
        {
            int currPosition=NavigationBar3.getInstance().getSelectedIndex();
            if (currPosition != - 1)
            {
                WidgetDescriptor widget=WidgetManager.getInstance().getWidgetDescriptorByIndex(currPosition);
                if (widget != null)
                    return widget.dispName;
            }
        }
        return "";
    }
	
	/// <summary>
	/// On the carousel, returns the carousel itself and forgets lastLayout. Otherwise returns the
	/// cached _selectedObj, or, when it is null, the first selected component of lastLayout,
	/// caching it; null if none is selected.
	/// </summary>
	public virtual Object getSelectedObj()
	{
        if (CarouselPanel.getInstance().isActivePanel())
        {
            // Setting last layout back to 0 if we have escaped out of widget
            lastLayout=null;
            return CarouselPanel.getInstance();
        }
        // The cache is only filled from lastLayout; when both are null the method falls through to
        // null.
        if (_selectedObj == null && lastLayout != null)
        {
            int n=lastLayout.size();
            for (int i=0; i < n; i++)
            {
                com.yahoo.go.skinui.Component el=lastLayout.elementAt(i);
                if (el.isSelected())
                {
                    _selectedObj=el;
                    return el;
                }
            }
        }
        else
            return _selectedObj;
        return null;
    }

	/// <summary>
	/// Clearing the caption override makes getSelectedObjCaption read from the new object.
	/// </summary>
	public virtual void  setSelectedObject(com.yahoo.go.skinui.Component obj)
	{
        _selCaption=null;
        _selectedObj=obj;
    }
	
	/// <summary>
	/// Records a layout snapshot. On the carousel it writes the selected widget's id; inside a
	/// layout it writes the USI value and, when count is set and at least one component is
	/// selectable, the selectable count. E.g. 5 components with 3 selectable give a count entry of
	/// "3".
	/// </summary>
	public virtual void  layoutToWbxml(bool labelExport, bool idExport, bool count)
	{
        if (CarouselPanel.getInstance().isActivePanel())
        {
            // Setting last layout back to 0 if we have escaped out of widget
            lastLayout=null;
            int currPosition=NavigationBar3.getInstance().getSelectedIndex();
            if (currPosition != - 1)
            {
                WidgetDescriptor widget=WidgetManager.getInstance().getWidgetDescriptorByIndex(currPosition);
                if (widget != null)
                {
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_CLAYOUTCMP, (string)javaNet.lang.String.valueOf((object)widget.widgetID));
                }
            }
        }
        else if (lastLayout != null)
        {
            // The USI value is written before counting, so it is present even when no component is
            // selectable.
            addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_USICMP, Convert.ToString(PanelController.smGetUSI()));
            int n=lastLayout.size();
            int numSelectableItems=0;
            for (int i=n - 1; i >= 0; i--)
            {
                com.yahoo.go.skinui.Component el=lastLayout.elementAt(i);
                if (el.isSelectable())
                    numSelectableItems++;
            }
            if (numSelectableItems > 0)
            {
                if (count)
                    addKey((string)javaNet.lang.String.valueOf(keyRecordCounter), ATTR_VAL_USICOUNTCMP, (string)javaNet.lang.String.valueOf(numSelectableItems));
            }
        }
    }

	/// <summary>
	/// Only acts when the layout actually changes. Outside the carousel, the first selected
	/// component of the new layout becomes the selected object; the layout is then kept as
	/// lastLayout for getSelectedObj and layoutToWbxml.
	/// </summary>
	public virtual void  setLayout(com.yahoo.go.skinui.Layout aLayout)
	{
        if (lastLayout != aLayout)
        {
            if (!CarouselPanel.getInstance().isActivePanel())
            {
                int n=aLayout.size();
                for (int i=0; i < n; i++)
                {
                    com.yahoo.go.skinui.Component el=aLayout.elementAt(i);
                    if (el.isSelected())
                    {
                        setSelectedObject(el);
                        break;
                    }
                }
            }
            lastLayout=aLayout;
        }
    }

	/// <summary>
	/// Replaces every occurrence by repeatedly replacing the first match and searching again from
	/// the start; e.g. ("a b c", " ", "_") gives "a_b_c".
	/// </summary>
	private String replaceString(String aStr, String search, String replace)
	{
		int i=aStr.IndexOf(search);
		String bStr=aStr;
	    while (i != - 1)
	    {
			String s1=bStr.Substring(0, (i) - (0));
			String s2=bStr.Substring(i + search.Length, (bStr.Length) - (i + search.Length));
			bStr=s1 + replace + s2;
			i=bStr.IndexOf(search);
	    }
	    return bStr;
	}
	
	/// <summary>
	/// True only when the four arguments equal the key history in order, oldest first.
	/// </summary>
	private bool isCheat(char a, char b, char c, char d)
	{
		if (a != s_cheatKeyHistory[0])
			return false;
		if (b != s_cheatKeyHistory[1])
			return false;
		if (c != s_cheatKeyHistory[2])
			return false;
		if (d != s_cheatKeyHistory[3])
			return false;
		return true;
	}
}
}
